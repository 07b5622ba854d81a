// Names the 007 file-system plugin contracts use for the classes that hold them.
global using FileResolveMetadata = VeltaZa.Backend.FileResolveMetadata;
