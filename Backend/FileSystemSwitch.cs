/*
 * Wraps a bool; static On and Off instances are created once, but their public Value field remains
 * writable.
 */
using System;

internal class FileSystemSwitch
{
    public static FileSystemSwitch On;
    public static FileSystemSwitch Off;
    public bool Value;
    [NonSerialized]
    private string reserved;
    static FileSystemSwitch()
    {
        On = new FileSystemSwitch(value: true);
        Off = new FileSystemSwitch(value: false);
    }
    public FileSystemSwitch(bool value)
    {
        Value = value;
    }
}
