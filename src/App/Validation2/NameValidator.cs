/*
 * Argument checks that throw on bad bucket names, object keys, key prefixes and names, and return
 * quietly otherwise. Bucket names are judged by App.Validation3.NameValidator.ValidateName, whose
 * non-null message becomes the ArgumentException text. The other checks only test for null or
 * empty.
 */
namespace App.Validation2 {
    using System;
    
    
    public class NameValidator {
        
        public static void ValidateBucketName(string bucketName) {
            string error = App.Validation3.NameValidator.ValidateName(bucketName);
            if ((error != null)) {
                throw new ArgumentException(error, "bucketName");
            }
        }
        
        public static void ValidateKeyPrefix(string prefix) {
            // Only null is refused, so an empty prefix passes; object keys and names must also be
            // non-empty.
            if ((prefix == null)) {
                throw new ArgumentNullException("prefix");
            }
        }
        
        public static void ValidateObjectKey(string key) {
            if (((key == null) 
                        || (key.Length == 0))) {
                throw new ArgumentException("An object key must not be empty", "key");
            }
        }
        
        public static void ValidateCanName(string name) {
            if (((name == null) 
                        || (name.Length == 0))) {
                throw new ArgumentException("A name must not be empty", "name");
            }
        }
    }
}
