/*
 * A shared singleton that reads this assembly's version; SoftwareVersion is null when GetName
 * gives no version.
 */
namespace Common.Helper
{
    public class Defaults
    {
        public static Defaults Instance { get; } = new Defaults();

        public string SoftwareVersion { get; } = typeof(Defaults).Assembly.GetName().Version?.ToString();
    }
}
