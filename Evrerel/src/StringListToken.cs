/// <summary>
/// Token kinds for a string list: strings, semicolons, identities, comments, end, invalid.
/// </summary>
internal enum StringListToken
{
    Invalid,
    Eof,
    String,
    Semicolon,
    Identity,
    CommentLine,
    CommentMultiline
}
