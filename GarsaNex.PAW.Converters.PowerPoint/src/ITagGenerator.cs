namespace GarsaNex.PAW.Converters.PowerPoint
{
    /// <summary>A part of the presentation that writes its own tags into the tag document.</summary>
    interface ITagGenerator
    {
        bool Tag();
    }
}
