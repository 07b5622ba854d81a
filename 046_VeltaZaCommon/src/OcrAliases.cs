// OCR on PaddleOCR (helper ocr): obfuscated names of the 046 OCR classes.
global using gh_eval_amu = VeltaZa.LocalModelDef;
global using gh_eval_amv = VeltaZa.LocalModelLoader;
// The recognition model read from a directory with its label dictionary (same constructor and base as the caller's).
global using gh_eval_amw = DirectoryRecognizationModel;
