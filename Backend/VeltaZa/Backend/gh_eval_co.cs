/*
 * Holds a key and a password as plain settable string properties.
 */
namespace VeltaZa.Backend;

using System.Security;

class gh_eval_co
{
    public string Key { get; set; }

    public string Password { get; set; }
}
