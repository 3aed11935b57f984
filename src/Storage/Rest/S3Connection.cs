namespace Storage.Rest
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Builds S3 REST requests and signs each one with HMAC-SHA1, sent as "AWS id:signature". Host
    /// and port come from settings.
    /// </summary>
    public class S3Connection
    {
        private string accessKeyId;

        private string secretAccessKey;

        private bool isSecure;

        public S3Connection(string accessKeyId, string secretAccessKey, bool isSecure)
        {
            this.accessKeyId = accessKeyId;
            this.secretAccessKey = secretAccessKey;
            this.isSecure = isSecure;
        }

        public RestResponse CreateBucket(string bucketName, string location, IDictionary headers)
        {
            byte[] body = null;
            // With a null location no body is sent, so no location constraint is given.
            if (location != null)
            {
                body = Encoding.UTF8.GetBytes("<CreateBucketConfiguration><LocationConstraint>" + location + "</LocationConstraint></CreateBucketConfiguration>");
            }

            return new RestResponse(Send("PUT", "/" + bucketName, null, body));
        }

        /// <summary>
        /// maxKeys of zero or less fetches every page and merges it into the first result. A
        /// positive maxKeys returns one page, which may still be truncated.
        /// </summary>
        public Storage.Results.ObjectListingResult ListBucket(string bucketName, string prefix, string marker, int maxKeys, string delimiter, IDictionary headers)
        {
            Storage.Results.ObjectListingResult result = ListPage(bucketName, prefix, marker, maxKeys, delimiter);
            while (maxKeys <= 0 && result.IsTruncated())
            {
                // Each extra page is disposed once its items are copied. Only the first result
                // stays open, and the caller must dispose it.
                using (Storage.Results.ObjectListingResult page = ListPage(bucketName, prefix, result.GetNextMarker(), maxKeys, delimiter))
                {
                    result.Append(page);
                }
            }

            return result;
        }

        private Storage.Results.ObjectListingResult ListPage(string bucketName, string prefix, string marker, int maxKeys, string delimiter)
        {
            StringBuilder query = new StringBuilder();
            AppendParameter(query, "prefix", prefix);
            AppendParameter(query, "marker", marker);
            // Leaving max-keys off lets the server pick the page size.
            AppendParameter(query, "max-keys", maxKeys > 0 ? maxKeys.ToString() : null);
            AppendParameter(query, "delimiter", delimiter);
            return new Storage.Results.ObjectListingResult(Send("GET", "/" + bucketName, query.ToString(), null));
        }

        public WebResponse GetObjectResponse(string bucketName, string key, IDictionary headers)
        {
            return Send("GET", ObjectResource(bucketName, key), null, null);
        }

        public RestResponse PutObject(string bucketName, string key, BinaryPayloads.MetadataBlob blob, IDictionary headers)
        {
            return new RestResponse(Send("PUT", ObjectResource(bucketName, key), null, blob.GetData()));
        }

        public RestResponse DeleteObject(string bucketName, string key, IDictionary headers)
        {
            return new RestResponse(Send("DELETE", ObjectResource(bucketName, key), null, null));
        }

        public ResponseMetadata.MetadataResponse GetObject(string bucketName, string key, IDictionary headers)
        {
            return new ResponseMetadata.MetadataResponse(Send("GET", ObjectResource(bucketName, key), null, null));
        }

        public XmlResponses.XmlQueryResponse ListAllMyBuckets(IDictionary headers)
        {
            return new XmlResponses.XmlQueryResponse(Send("GET", "/", null, null));
        }

        public XmlResponses2.XmlTextResponse GetBucketLocation(string bucketName)
        {
            return new XmlResponses2.XmlTextResponse(Send("GET", "/" + bucketName + "?location", null, null));
        }

        public RestResponse DeleteBucket(string bucketName, IDictionary headers)
        {
            return new RestResponse(Send("DELETE", "/" + bucketName, null, null));
        }

        private static string ObjectResource(string bucketName, string key)
        {
            // The key is percent-escaped, then slashes are restored: "a b/c" gives
            // "/bucket/a%20b/c". This same string is signed, so path and signature agree.
            return "/" + bucketName + "/" + Uri.EscapeDataString(key).Replace("%2F", "/");
        }

        private static void AppendParameter(StringBuilder query, string name, string value)
        {
            if (value != null)
            {
                // The first parameter opens with "?" and later ones with "&", e.g.
                // "?prefix=x&marker=y". The query is sent but not signed.
                query.Append(query.Length == 0 ? "?" : "&").Append(name).Append('=').Append(Uri.EscapeDataString(value));
            }
        }

        private WebResponse Send(string method, string resource, string query, byte[] body)
        {
            UriBuilder uri = new UriBuilder(isSecure ? "https" : "http", Talrinia.Properties.Settings.Default.S3Host);
            // Port 0 keeps the scheme default, 80 or 443.
            if (Talrinia.Properties.Settings.Default.S3Port != 0)
            {
                uri.Port = Talrinia.Properties.Settings.Default.S3Port;
            }

            // GetLeftPart keeps only scheme, host and port.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri.Uri.GetLeftPart(UriPartial.Authority) + resource + query);
            request.Method = method;
            // The date goes in x-amz-date, so Sign picks it up among the x-amz- headers and leaves
            // the Date line empty.
            request.Headers.Add("x-amz-date", DateTime.UtcNow.ToString("r"));
            // Sign reads ContentType, so it must be set before signing. A PUT without a body still
            // sends length 0.
            if (method == "PUT")
            {
                request.ContentType = "application/octet-stream";
                request.ContentLength = body == null ? 0 : body.Length;
            }

            // Signing must follow every header change and precede GetRequestStream, because
            // headers cannot change once the body stream is open.
            request.Headers.Add("Authorization", "AWS " + accessKeyId + ":" + Sign(request, resource));
            if (body != null)
            {
                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(body, 0, body.Length);
                }
            }

            try
            {
                return request.GetResponse();
            }
            catch (WebException ex)
            {
                if (ex.Response != null)
                {
                    // Closing the error response releases its connection before the rethrow.
                    ex.Response.Close();
                }

                throw;
            }
        }

        /// <summary>
        /// Canonical string: method, Content-MD5, Content-Type and Date lines, then the sorted
        /// x-amz- headers, then the resource path.
        /// </summary>
        private string Sign(HttpWebRequest request, string resource)
        {
            StringBuilder canonical = new StringBuilder();
            canonical.Append(request.Method).Append('\n');
            // Send never sets Content-MD5, so this line stays empty.
            canonical.Append(request.Headers["Content-MD5"]).Append('\n');
            canonical.Append(request.ContentType).Append('\n');
            // Empty Date line, since the date travels as x-amz-date.
            canonical.Append('\n');
            List<string> amzHeaders = new List<string>();
            foreach (string name in request.Headers.AllKeys)
            {
                if (name.ToLowerInvariant().StartsWith("x-amz-"))
                {
                    // Names are lowercased and values trimmed. The ordinal sort below fixes header
                    // order regardless of insertion order.
                    amzHeaders.Add(name.ToLowerInvariant() + ":" + request.Headers[name].Trim());
                }
            }

            amzHeaders.Sort(StringComparer.Ordinal);
            foreach (string header in amzHeaders)
            {
                canonical.Append(header).Append('\n');
            }

            canonical.Append(resource);
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(secretAccessKey)))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(canonical.ToString())));
            }
        }
    }
}
