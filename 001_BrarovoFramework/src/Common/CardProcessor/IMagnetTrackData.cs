namespace Brarovo.Framework.Common.CardProcessor
{
    /// <summary>
    /// Данные магнитных треков.
    /// </summary>
    public interface IMagnetTrackData
    {
        /// <summary>
        /// Содержимое 1-го трека.
        /// </summary>
        string Track1
        {
            get; set;
        }

        /// <summary>
        /// Содержимое 2-го трека.
        /// </summary>
        string Track2
        {
            get; set;
        }

        /// <summary>
        /// Содержимое 3-го трека.
        /// </summary>
        string Track3
        {
            get;
            set;
        }

        /// <summary>
        /// Секретное значение, записанное в треках.
        /// </summary>
        string Secret
        {
            // Kept apart from the raw tracks as its own value, so callers read it without parsing
            // track text.
            get; set;
        }
    }
}
