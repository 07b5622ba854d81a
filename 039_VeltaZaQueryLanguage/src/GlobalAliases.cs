// Obfuscated names used in 039 (and by its callers) for the readable classes declared in this part.
