namespace Quariza.Utils
{
    /// <summary>
    /// The configuration of the system: each section of one .NET config file, made by its declared handler.
    /// </summary>
    public interface IConfiguration
    {
        object GetConfig(string sectionName);

        string Path { get; }
    }
}
