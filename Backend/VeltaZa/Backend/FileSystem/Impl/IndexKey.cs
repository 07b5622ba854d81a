namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>One index: its mode and scope.</summary>
internal record IndexKey(IndexMode Mode, IndexScope Scope);
