/// <summary>
/// String handling status: success, unexpected end or newline, or a bad escape.
/// </summary>
internal enum StringHelperStatusCode
{
    Success,
    UnexpectedEoF,
    UnexpectedNewLine,
    UnknownEscapedChar,
    TooShortEscapedChar,
    TooLongEscapedChar
}
