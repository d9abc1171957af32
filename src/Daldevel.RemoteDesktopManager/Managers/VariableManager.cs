using System.Text.RegularExpressions;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Replaces the $NAME$ variables of a text with the values of an entry.
    /// </summary>
    public static class VariableManager
    {
        private const int MaxDepth = 5;

        private static readonly Regex VariablePattern = new Regex(@"\$([A-Z_]+)\$", RegexOptions.Compiled);

        /// <param name="depth">How many times the values were already replaced; a value that holds
        /// variables itself is replaced again, up to a few levels.</param>
        /// <param name="allowPassword">Whether $PASSWORD$ may take the entry's password; the entry
        /// must allow it too.</param>
        /// <param name="clearUnknown">Whether an unknown variable becomes empty; otherwise it stays
        /// as written. $PASSWORD$ stays when it may not be replaced.</param>
        /// <param name="isClone">The text is the XML form of an entry, so values are XML encoded.</param>
        public static string ReplaceVariables(ConnectionEngine engine, string text, Connection connection, int depth = 0, bool allowPassword = false, bool clearUnknown = false, bool isClone = false)
        {
            if (string.IsNullOrEmpty(text) || connection == null)
                return text;

            return VariablePattern.Replace(text, match =>
            {
                var value = GetValue(engine, match.Groups[1].Value, connection, allowPassword);
                if (value == null)
                    return !clearUnknown || match.Groups[1].Value == "PASSWORD" ? match.Value : string.Empty;

                if (depth < MaxDepth && VariablePattern.IsMatch(value))
                    value = ReplaceVariables(engine, value, connection, depth + 1, allowPassword, clearUnknown);

                return isClone ? value.XmlEncode() : value;
            });
        }

        private static string GetValue(ConnectionEngine engine, string name, Connection connection, bool allowPassword)
        {
            switch (name)
            {
                case "HOST":
                    return connection.Host.NullToEmpty();
                case "USERNAME":
                    return ConnectionManager.ExtractUserName(engine, connection, false);
                case "DOMAIN":
                    return ConnectionManager.ExtractDomain(engine, connection, false);
                case "PASSWORD":
                    return allowPassword && connection.AllowPasswordVariable ? ConnectionManager.ExtractPassword(engine, connection, CredentialResolveMode.Original, false) : null;
                case "NAME":
                    return connection.Name.NullToEmpty();
                case "CONNECTION_ID":
                    return connection.ID.ToString();
                default:
                    return null;
            }
        }
    }
}
