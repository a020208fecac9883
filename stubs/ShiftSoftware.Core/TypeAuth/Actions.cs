// Stand-in for ShiftSoftware.TypeAuth.Core (no registry here serves it): the permission actions that
// the action trees declare and the pages pass as TypeAuthAction.
namespace ShiftSoftware.TypeAuth.Core.Actions;

public class Action
{
    public string? Name { get; set; }
    public string? Description { get; set; }

    public Action(string? name, string? description = null)
    {
        Name = name;
        Description = description;
    }
}

/// <summary>An action that can be granted read, write and delete access.</summary>
public class ReadWriteDeleteAction : Action
{
    public ReadWriteDeleteAction(string? name, string? description = null) : base(name, description) { }
}
