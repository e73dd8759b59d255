/// <summary>
/// Enumerates four alignments; Neutral comes first, so it is the zero default.
/// </summary>
public enum AlignmentType
{
    Neutral,
    Offensive,
    Defensive,
    Technique,
}
