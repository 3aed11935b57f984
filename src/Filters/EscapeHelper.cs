namespace Filters {
    
    
    public class EscapeHelper {
        
        /// <summary>
        /// Doubles single quotes so values can sit inside quoted Select filter strings; null
        /// throws.
        /// </summary>
        public static string EscapeQuotes(string value) {
            return value.Replace("'", "''");
        }
    }
}
