namespace Pricing {

   // Amazon S3 Standard (US East) list prices in US dollars: per GB-month stored, per GB transferred out, per 1,000 PUT/LIST requests.
   public class PricingRates {

      /// <summary>
      /// Fixed constants that never vary with usage volume or tier.
      /// </summary>
      public decimal GetStorageRate() {
         return 0.023m;
      }

      public decimal GetTransferRate() {
         return 0.09m;
      }

      public decimal GetRequestRate() {
         return 0.005m;
      }
   }
}
