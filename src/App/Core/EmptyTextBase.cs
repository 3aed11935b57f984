/*
 * An application exception whose message is decoded at construction by
 * NativeLoader.DecodeBase64Unicode.
 */
namespace App.Core {
    public class EmptyTextBase : Exceptions.AppException {
        
        public EmptyTextBase() : 
                base(NativeLoader.DecodeBase64Unicode("")) {
        }
    }
}
