// Aliases of the face recognition and semantic parts (helper face).

// The "not initialized" exception of the face predictor providers is 016's NotInitializedException.
global using NotInitException = Priravio.Startup.Init.NotInitializedException;
