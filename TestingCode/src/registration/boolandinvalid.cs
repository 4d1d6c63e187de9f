namespace registration
{
    /// <summary>
    /// The answer of a registration number lookup: found, not found, or a malformed number or
    /// failed lookup.
    /// </summary>
    public enum boolandinvalid { True, False, Invalid }
}
