namespace FenveZa.Virgo.ProjectActivity.Templates
{
    /// <summary>
    /// Where a template comes from: a generic template, a network scan or the user.
    /// </summary>
    public enum ProjectTemplateType
    {
        Generic,
        CreateFromNetwork,
        User,
        // Names callers use: CreateProject is the blank project, Builtin and Online the network-scan templates.
        CreateProject = Generic,
        Builtin = CreateFromNetwork,
        Online = CreateFromNetwork
    }
}
