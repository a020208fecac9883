/*
 * Builds the application shell in code rather than markup. An RTL-aware MudBlazor provider wraps
 * the theme providers and a layout with an app bar, a mini drawer holding the nav menu, and a main
 * container showing Body. The drawer's open state lives in _drawerOpen. The menu button flips it,
 * the drawer writes its own changes back through OpenChanged, and each render passes the flag to
 * both the drawer and NavMenu. Text direction is re-read from SettingManager on every render.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.JSInterop;
using MudBlazor;
using ShiftSoftware.ShiftBlazor.Components;
using ShiftSoftware.ShiftBlazor.Layouts;
using ShiftSoftware.ShiftBlazor.Services;
using ShiftSoftware.ShiftIdentity.Blazor.Services;
using ShiftSoftware.TypeAuth.Core.Actions;
using System.Drawing;
using System.Security;
using SolsaTo.ActionTrees;
using Color = MudBlazor.Color;
namespace Tickets.Web.Shared;

public class MainLayout : ShiftMainLayout
{
    /// <summary>
    /// Injected before the first render, and read inside BuildRenderTree for the current language's
    /// RTL flag, so it must be resolvable from the service container or rendering fails.
    /// </summary>
    [Inject]
    private SettingManager SettingManager { get; set; }


    public MainLayout()
    {
        // Built once per layout instance and handed to AddMudProviders on every render, so edits
        // to the palette or drawer widths here apply to the whole app shell.
        SelrozoTheme = new MudTheme()
        {
            PaletteLight = new PaletteLight()
            {
                Primary = "#eb0a1e"
            },
            LayoutProperties = new LayoutProperties {DrawerWidthLeft="260px",DrawerWidthRight="300px" }
        };

    }
    /// <summary>
    /// Starts closed. It is changed in two places: DrawerToggle from the menu button, and the
    /// drawer's OpenChanged callback.
    /// </summary>
    bool _drawerOpen = false;
    MudTheme SelrozoTheme;

    /// <summary>
    /// Runs through an EventCallback whose receiver is this component, so Blazor re-renders the
    /// layout after the flip and the new value reaches the drawer and NavMenu.
    /// </summary>
    void DrawerToggle()
    {
        _drawerOpen = !_drawerOpen;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudRTLProvider>(0);
        // Evaluated on each render, so a language switch changes direction only once this layout
        // re-renders.
        builder.AddComponentParameter(1, "RightToLeft", SettingManager.GetLanguage().RTL);
        // Sequence numbers are fixed literals in source order that Blazor's diffing uses to match
        // frames between renders. New frames need their own unique numbers, and existing ones
        // should not be reused or reordered.
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(providerContent =>
        {
            providerContent.OpenComponent<AddMudProviders>(3);
            providerContent.AddComponentParameter(4, "Theme", SelrozoTheme);
            providerContent.CloseComponent();
            providerContent.AddMarkupContent(5, "\n\n    ");

            providerContent.OpenComponent<MudLayout>(6);
            providerContent.AddAttribute(7, "ChildContent", (RenderFragment)(layoutContent =>
            {
                layoutContent.OpenComponent<MudAppBar>(8);
                layoutContent.AddComponentParameter(9, "Color", Color.Primary);
                layoutContent.AddAttribute(10, "ChildContent", (RenderFragment)(appBarContent =>
                {
                    appBarContent.OpenComponent<MudIconButton>(11);
                    appBarContent.AddComponentParameter(12, "Icon", Icons.Material.Filled.Menu);
                    appBarContent.AddComponentParameter(13, "Color", Color.Inherit);
                    appBarContent.AddComponentParameter(14, "Edge", Edge.Start);
                    // The lambda ignores the mouse event arguments; only the click matters.
                    appBarContent.AddComponentParameter(15, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, e => DrawerToggle()));
                    appBarContent.CloseComponent();
                    appBarContent.AddMarkupContent(16, "\n            ");

                    appBarContent.OpenComponent<MudLink>(17);
                    appBarContent.AddComponentParameter(18, "Href", "/");
                    appBarContent.AddAttribute(19, "ChildContent", (RenderFragment)(linkContent =>
                    {
                        linkContent.OpenComponent<MudText>(20);
                        linkContent.AddComponentParameter(21, "Style", "color: #fff;");
                        linkContent.AddAttribute(22, "ChildContent", (RenderFragment)(textContent =>
                        {
                            textContent.AddContent(23, "Tickets");
                        }));
                        linkContent.CloseComponent();
                    }));
                    appBarContent.CloseComponent();
                    appBarContent.AddMarkupContent(24, "\n\n            ");

                    appBarContent.OpenComponent<MudSpacer>(25);
                    appBarContent.CloseComponent();
                    appBarContent.AddMarkupContent(26, "\n\n            ");

                    appBarContent.OpenComponent<AuthorizeView>(27);
                    // AuthorizeView renders this fragment only for an authorized user, so the
                    // avatar is absent when signed out. The authentication state passed as context
                    // is not used.
                    appBarContent.AddAttribute(28, "ChildContent", (RenderFragment<AuthenticationState>)(context => authorizedContent =>
                    {
                        authorizedContent.OpenComponent<UserAvatar>(29);
                        authorizedContent.CloseComponent();
                    }));
                    appBarContent.CloseComponent();
                }));
                layoutContent.CloseComponent();
                layoutContent.AddMarkupContent(30, "\n\n        ");

                layoutContent.OpenComponent<MudDrawer>(31);
                layoutContent.AddComponentParameter(32, "ClipMode", DrawerClipMode.Docked);
                layoutContent.AddComponentParameter(33, "Elevation", 1);
                // In Mini mode the drawer stays visible as a narrow strip while closed, and
                // OpenMiniOnHover widens it on hover without changing _drawerOpen.
                layoutContent.AddComponentParameter(34, "Variant", DrawerVariant.Mini);
                layoutContent.AddComponentParameter(35, "Breakpoint", Breakpoint.Lg);
                layoutContent.AddComponentParameter(36, "OpenMiniOnHover", true);
                layoutContent.AddComponentParameter(37, "Open", _drawerOpen);
                // This pairs with Open as a two-way binding. Without it, a change the drawer makes
                // to its own open state would be overwritten by the stale _drawerOpen on the next
                // render.
                layoutContent.AddComponentParameter(38, "OpenChanged", EventCallback.Factory.Create<bool>(this, value => _drawerOpen = value));
                layoutContent.AddAttribute(39, "ChildContent", (RenderFragment)(drawerContent =>
                {
                    drawerContent.OpenComponent<NavMenu>(40);
                    // Gets the same flag the drawer receives, so NavMenu can lay itself out for
                    // the open or mini state.
                    drawerContent.AddComponentParameter(41, "isDrawerOpen", _drawerOpen);
                    drawerContent.CloseComponent();
                }));
                layoutContent.CloseComponent();
                layoutContent.AddMarkupContent(42, "\n\n        ");

                layoutContent.OpenComponent<MudMainContent>(43);
                layoutContent.AddAttribute(44, "ChildContent", (RenderFragment)(mainContent =>
                {
                    mainContent.OpenComponent<MudContainer>(45);
                    mainContent.AddComponentParameter(46, "MaxWidth", MaxWidth.Large);
                    mainContent.AddComponentParameter(47, "Style", "padding-block: 24px;");
                    mainContent.AddAttribute(48, "ChildContent", (RenderFragment)(containerContent =>
                    {
                        // Body is the page content supplied to the layout by the base class,
                        // placed inside a large-width container with vertical padding.
                        containerContent.AddContent(49, Body);
                    }));
                    mainContent.CloseComponent();
                }));
                layoutContent.CloseComponent();
            }));
            providerContent.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
