namespace GarsaNex.PAW.Converters.Word
{
    /// <summary>A part of the document that writes its own tags (page, rectangle, field, link, bookmark...).</summary>
    public interface ITagGenerator
    {
        bool Tag();
    }

    /// <summary>What a scanned position of a story holds.</summary>
    public enum EnRangeTypes
    {
        TEXT,
        IMAGE,
        FIELD
    }
}
