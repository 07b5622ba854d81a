/*
 * Holds a pattern string with the UTC time of construction. All setters are private, so only this
 * class can change the values.
 */
using System;

class gh_eval_bft
{
    private string _pattern;
    private DateTime? _lastChangeTime;
    /// <summary>
    /// Captured by the field initializer, before the constructor body assigns Pattern.
    /// </summary>
    private DateTime _startTime = DateTime.UtcNow;

    public DateTime StartTimeUtc { get { return _startTime; } private set { _startTime = value; } }

    public string Pattern { get { return _pattern; } private set { _pattern = value; } }

    public DateTime? LastChangeTimeUtc { get { return _lastChangeTime; } private set { _lastChangeTime = value; } }

    public gh_eval_bft(string pattern)
    {
        Pattern = pattern;
    }
}
