/// <summary>
/// Declares fifteen internal enumerations with ordinal member names; most count from zero, while
/// InternalOptionB and InternalOptionN begin at one.
/// </summary>
internal enum InternalOptionA
{
    First,
    Second
}

internal enum InternalOptionB
{
    First = 1,
    Second = 2,
    /// <summary>
    /// Default shares value 2 with Second, so the two compare equal and converting 2 back to a name
    /// may return either.
    /// </summary>
    Default = 2
}

internal enum InternalOptionC
{
    First,
    Second,
    Third,
    Fourth,
    Fifth,
    Sixth,
    Seventh,
    Eighth,
    Ninth
}

internal enum InternalOptionD
{
    First,
    Second
}

internal enum InternalOptionE
{
    First,
    Second,
    Third,
    Fourth,
    Fifth
}

internal enum InternalOptionF
{
    First,
    Second
}

internal enum InternalOptionG
{
    First,
    Second,
    Third
}

internal enum InternalOptionH
{
    First,
    Second,
    Third,
    Fourth,
    Fifth
}

internal enum InternalOptionI
{
    First,
    Second
}

internal enum InternalOptionJ
{
    First,
    Second,
    Third
}

internal enum InternalOptionK
{
    First,
    Second
}

internal enum InternalOptionL
{
    First,
    Second
}

internal enum InternalOptionM
{
    First,
    Second,
    Third
}

internal enum InternalOptionN
{
    /// <summary>
    /// Counting starts at 1, so Second is 2 and Third is 3, and an unset zero value matches no
    /// member.
    /// </summary>
    First = 1,
    Second,
    Third
}

internal enum InternalOptionO
{
    First,
    Second,
    Third
}
