// Build-wide aliases: names that stand for one type in several parts.

