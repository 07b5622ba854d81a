using VeltaZa.Backend.FileSystem;

internal class MySqlDialectHelper
{
    public static string eval_g(string value)
    {
        return value.Replace("\\", "\\\\");
    }

    public static string eval_f(string value)
    {
        return eval_d(FilePathHelper.EnsureEndsWith(value, FileSystemInfoReader.asz)) + "%";
    }

    public static string eval_e(string value)
    {
        return "%" + eval_d(FilePathHelper.EnsureEndsWith(value, FileSystemInfoReader.asz)) + "%";
    }

    public static string eval_d(string value)
    {
        return value.Replace("\\", "\\\\");
    }

    public static bool eval_c(string value)
    {
        return value.StartsWith('`');
    }

    public static string eval_b(string value)
    {
        if (eval_c(value))
        {
            return value;
        }

        return $"`{value.Replace("`", "``")}`";
    }

    public static string eval_a(string value)
    {
        if (eval_c(value))
        {
            return value;
        }

        return $"`{value.Replace("`", "``")}`";
    }
}
