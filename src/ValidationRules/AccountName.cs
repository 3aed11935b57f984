namespace ValidationRules {
    
    
    public class AccountName : DA.Common.RegexHelpers<AccountName> {
        
        protected override string InternalRegexPattern {
            get {
                // One or more lowercase letters, digits, dots or hyphens, and nothing else.
                return "^[a-z0-9.-]+$";
            }
        }
    }
}
