namespace PoutryApps.Enumerations
{
    /// <summary>
    /// A weather option: Value is stored, Name is shown.
    /// </summary>
    public class Weather
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
