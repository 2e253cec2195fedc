namespace Brarovo.Framework.Common.IO.Csv
{
    /// <summary>
    /// Action to take when the the csv text contains a bad field index.
    /// </summary>
    public enum MissingFieldAction
    {
        /// <summary>
        /// Throw a ParseError exception or handle the ParseError event.
        /// </summary>
        ParseError,

        /// <summary>
        /// Insert String.Empty as the field value and continue parsing.
        /// </summary>
        ReplaceByEmpty,

        /// <summary>
        /// Insert null as the field value and continue parsing.
        /// </summary>
        ReplaceByNull
    }

    /// <summary>
    /// The action to take when there is an error while parsing.
    /// </summary>
    public enum ParseErrorAction
    {
        /// <summary>
        /// Raises the ParseError event which will default to an exception.
        /// </summary>
        RaiseEvent,

        /// <summary>
        /// Adds the error to the ParseErrorData property and continues parsing at next line.
        /// </summary>
        AdvanceToNextLine,

        /// <summary>
        /// Throw a MalformedLineException.
        /// </summary>
        ThrowException
    }
}
