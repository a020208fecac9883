// Stand-in for ShiftSoftware's shift-components web components (shift-components.esm.js): the dynamic-claim and
// dynamic-redeem custom elements, with only the members the Instant Service Test page uses.

function element(tag, properties, ...children) {
    const node = Object.assign(document.createElement(tag), properties);
    node.append(...children);
    return node;
}

// A property set on the element before this script defined it hides the class's setter: hand it on to the setter.
function upgradeProperty(node, name) {
    if (Object.prototype.hasOwnProperty.call(node, name)) {
        const value = node[name];
        delete node[name];
        node[name] = value;
    }
}

// Looks up a VIN (base-url + vin) when its vin is set and lists the service items with a Claim button.
class DynamicClaim extends HTMLElement {
    items = [];
    claiming = null;
    message = '';

    connectedCallback() {
        upgradeProperty(this, 'vin');
    }

    get vin() {
        return this._vin;
    }

    set vin(value) {
        this._vin = value;
        this.load();
    }

    async load() {
        const vin = (this._vin ?? '').trim();
        this.items = [];
        this.claiming = null;
        this.message = vin ? 'Loading…' : '';
        this.render();
        if (!vin)
            return;

        try {
            const response = await fetch(this.getAttribute('base-url') + encodeURIComponent(vin));
            if (!response.ok)
                throw new Error(`${response.status} ${response.statusText}`);
            this.items = await response.json();
            this.message = this.items.length ? '' : 'No service items for this VIN.';
        } catch (error) {
            this.message = `The look-up failed: ${error.message}`;
        }
        this.render();
    }

    claim(item) {
        this.claiming = item;
        this.render();
        const oldItems = this.items.slice(0, this.items.indexOf(item)).filter(x => !x.state);
        this.onClaimStarted?.(item, oldItems, this._vin);
    }

    // The claim started last is done; the unclaimed items before it are cancelled by it.
    completeClaim() {
        if (!this.claiming)
            return;
        this.items.slice(0, this.items.indexOf(this.claiming)).filter(x => !x.state).forEach(x => x.state = 'Cancelled');
        this.claiming.state = 'Completed';
        this.claiming = null;
        this.render();
    }

    render() {
        this.replaceChildren(
            element('p', { className: 'dynamic-claim-message', textContent: this.message }),
            ...this.items.map(item => element('div', { className: 'dynamic-claim-item', style: 'display:flex; justify-content:space-between; align-items:center; padding:10px; border-bottom:1px solid #dedede;' },
                element('span', { textContent: `${item.name} (${item.type})` }),
                item.state
                    ? element('strong', { className: 'dynamic-claim-state', textContent: item.state })
                    : element('button', { type: 'button', textContent: this.claiming === item ? 'Claiming…' : 'Claim', disabled: this.claiming !== null, onclick: () => this.claim(item) }))));
    }
}

// Shows the item being claimed and its VIN, takes the scanned (or typed) code and hands it to handleScanner.
class DynamicRedeem extends HTMLElement {
    connectedCallback() {
        ['vin', 'item', 'canceledItems'].forEach(name => upgradeProperty(this, name));
        this.render();
    }

    get vin() { return this._vin; }
    set vin(value) { this._vin = value; this.render(); }

    get item() { return this._item; }
    set item(value) { this._item = value; this.render(); }

    get canceledItems() { return this._canceledItems; }
    set canceledItems(value) { this._canceledItems = value; this.render(); }

    quite() {
        this._item = null;
        this.render();
    }

    render() {
        if (!this._item) {
            this.replaceChildren();
            return;
        }

        const code = element('input', { className: 'dynamic-redeem-code', placeholder: 'Scan or type the code', autocomplete: 'off' });
        const redeem = element('button', { type: 'button', textContent: 'Redeem' });
        const submit = async () => {
            if (!code.value.trim())
                return;
            code.disabled = redeem.disabled = true;
            await this.handleScanner?.(code.value.trim());
        };
        code.onkeydown = e => { if (e.key === 'Enter') submit(); };
        redeem.onclick = submit;

        this.replaceChildren(element('div', { className: 'dynamic-redeem-box', style: 'border:1px solid #dedede; border-radius:5px; padding:20px; margin-bottom:20px;' },
            element('h3', { textContent: `Redeem: ${this._item.name}` }),
            element('p', { textContent: `VIN: ${this._vin ?? ''}` }),
            ...(this._canceledItems?.length ? [element('p', { textContent: `Cancels: ${this._canceledItems.map(x => x.name).join(', ')}` })] : []),
            code,
            redeem));
        code.focus();
    }
}

customElements.define('dynamic-claim', DynamicClaim);
customElements.define('dynamic-redeem', DynamicRedeem);
