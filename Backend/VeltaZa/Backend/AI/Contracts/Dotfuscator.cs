/*
 * Declares an attribute, usable only on assemblies, that keeps one string, one integer and one
 * flag given at construction and exposes them read-only.
 */
#region Dotfuscator-Generated Code
namespace VeltaZa.Backend.AI.Contracts
{
    [global::System.Runtime.InteropServices.ComVisible(false)]
    [global::System.AttributeUsage(global::System.AttributeTargets.Assembly)]
    public sealed class DotfuscatorAttribute : global::System.Attribute
    {
        private string stringValue;
        private bool boolValue;
        private int intValue;
        /// <summary>
        /// Arguments go string, int, bool, so parameter c feeds C and b feeds B.
        /// </summary>
        public DotfuscatorAttribute(string a, int c, bool b)
        {
            stringValue = a;
            intValue = c;
            boolValue = b;
        }
        public string A
        {
            get { return stringValue; }
        }
        public bool B
        {
            get { return boolValue; }
        }
        public int C
        {
            get { return intValue; }
        }
    }
}
#endregion
