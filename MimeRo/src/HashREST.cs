/*
 * Static client for a REST service at URL. A login call stores a token, and later GET and POST
 * calls send it in a token header. GET calls return the response body as text. POST calls send
 * either a JSON body or a multipart form built in memory, and the public wrappers turn response
 * text into typed objects with the HashUtil JSON helpers. The token and credentials live in static
 * fields shared by every caller, so calls only carry a real token after Login has succeeded. Every
 * public wrapper except CallMultipartPostWebAPI swallows any exception and returns null, so null
 * covers both failed requests and failed parsing.
 */
using System.Net;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System;

using MimeRo;

namespace MimeRo
{
    public class HashREST
    {
        /// <summary>
        /// Base address of the service. Each call builds its URL as HashUtil.AppendChar(URL, '/')
        /// followed by the service path.
        /// </summary>
        public static string URL { get; set; }
        /// <summary>
        /// UTF-8 is used for JSON bodies and for every part of multipart forms.
        /// </summary>
        private static readonly Encoding encoding = Encoding.UTF8;
        /// <summary>
        /// Token from the last successful login, sent as a header on every GET and POST. It is an
        /// empty string until then.
        /// </summary>
        private static string m_token = "";
        /// <summary>
        /// User ID and password are stored only after a login response body has been read.
        /// </summary>
        private static string m_cUser = "";
        private static string m_cPassword = "";

        private static string callGETWebAPI(string strService)
        {
            string serviceUrl = HashUtil.AppendChar(URL, '/') + strService;
            var srequest = (HttpWebRequest)WebRequest.Create(serviceUrl);
            // The token header holds an empty value until a login has succeeded.
            srequest.Headers.Add("token", m_token);


            try
            {

                // An error HTTP status surfaces here as a WebException.
                var webResponse = srequest.GetResponse();
                using (Stream stream = webResponse.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                    return reader.ReadToEnd();
                }
            }
            catch (WebException webEx)
            {
                // If the error has a response, its body is read before the original WebException
                // is rethrown with its stack intact.
                WebResponse response = webEx.Response;
                if (response != null)
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        StreamReader reader = new StreamReader(stream, Encoding.GetEncoding("utf-8"));
                        String errResponse = reader.ReadToEnd();
                    }
                }
                throw;
            }
        }

        private static string callLoginWebAPI(string strService, string userId, string password)
        {
            string serviceUrl = HashUtil.AppendChar(URL, '/') + strService;

            var srequest = (HttpWebRequest)WebRequest.Create(serviceUrl);
            // Credentials go in Base64-encoded userid and password headers, not in the body.
            srequest.Headers.Add("userid", HashUtil.Base64Encode(userId));
            srequest.Headers.Add("password", HashUtil.Base64Encode(password));
            try
            {
                var webResponse = srequest.GetResponse();
                using (Stream stream = webResponse.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                    // The whole response body is taken as the token.
                    m_token = reader.ReadToEnd();
                    m_cUser = userId;
                    m_cPassword = password;
                    return m_token;
                }
            }
            catch (WebException webEx)
            {
                WebResponse response = webEx.Response;
                if (response != null)
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        StreamReader reader = new StreamReader(stream, Encoding.GetEncoding("utf-8"));
                        String errResponse = reader.ReadToEnd();
                    }
                }
                throw;
            }
        }

        public static HttpWebResponse CallMultipartPostWebAPI(string postUrl, Dictionary<string, object> postParameters)
        {
            // Each request gets a fresh boundary: ten dashes and a GUID in N format, which is 32
            // hex digits without hyphens.
            string boundary = string.Format("----------{0:N}", Guid.NewGuid());
            string contentType = "multipart/form-data; boundary=" + boundary;
            byte[] formData = GetMultipartFormData(postParameters, boundary);
            // Returns the raw response; the caller is responsible for disposing it.
            return CallPost(postUrl, contentType, formData);
        }

        private static string CallPostWebAPI(string service, string strJSON)
        {
            // Encodes the JSON as UTF-8, so non-ASCII characters such as accents reach the server as they are.
            byte[] data = encoding.GetBytes(strJSON);
            string serviceUrl = HashUtil.AppendChar(URL, '/') + service;

            // The response is disposed by the using block once its body has been read.
            using (HttpWebResponse response = CallPost(serviceUrl, "application/json", data))
            {
                StreamReader reader = new StreamReader(response.GetResponseStream());
                string strResult = reader.ReadToEnd();
                return strResult;
            }
        }

        private static HttpWebResponse CallPost(string postUrl, string contentType, byte[] formData)
        {
            var request = WebRequest.Create(postUrl) as HttpWebRequest;
            
            request.Headers.Add("token", m_token);
            if (request == null)
            {
                throw new NullReferenceException("request is not a http request");
            }

            // Sends a POST whose length is set from the byte count, writes all the bytes, then
            // waits for the response. Each request gets a new cookie container and the shared
            // token header.
            request.Method = "POST";
            request.ContentType = contentType;
            request.UserAgent = "HashMemo";
            request.CookieContainer = new CookieContainer();
            request.ContentLength = formData.Length;

            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(formData, 0, formData.Length);
                requestStream.Close();
            }

            // Error statuses throw WebException here and propagate to the calling wrapper.
            return request.GetResponse() as HttpWebResponse;
        }

        /// <summary>
        /// Builds the multipart body. Each part starts with --boundary and a Content-Disposition
        /// header; file parts add a filename and Content-Type followed by the raw bytes, and a
        /// closing --boundary-- line ends the form.
        /// </summary>
        private static byte[] GetMultipartFormData(Dictionary<string, object> postParameters, string boundary)
        {
            Stream formDataStream = new System.IO.MemoryStream();
            bool needsCRLF = false;

            foreach (var param in postParameters)
            {
                // A CRLF goes before every part but the first. Together with the footer's leading
                // CRLF, this puts each boundary line on its own line.
                if (needsCRLF)
                    formDataStream.Write(encoding.GetBytes("\r\n"), 0, encoding.GetByteCount("\r\n"));

                needsCRLF = true;

                if (param.Value is FileParameter)
                {
                    // When null, the file name falls back to the parameter key and the content
                    // type to application/octet-stream.
                    FileParameter fileToUpload = (FileParameter)param.Value;

                    // Add just the first part of this param, since we will write the file data directly to the Stream
                    string header = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"; filename=\"{2}\"\r\nContent-Type: {3}\r\n\r\n",
                         boundary,
                         param.Key,
                         fileToUpload.FileName ?? param.Key,
                         fileToUpload.ContentType ?? "application/octet-stream");

                    formDataStream.Write(encoding.GetBytes(header), 0, encoding.GetByteCount(header));

                    // Write the file data directly to the Stream, rather than serializing it to a string.
                    formDataStream.Write(fileToUpload.File, 0, fileToUpload.File.Length);
                }
                else
                {
                    // Any value that is not a FileParameter is written as text through
                    // string.Format, which uses its ToString.
                    string postData = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}",
                        boundary,
                        param.Key,
                        param.Value);
                    formDataStream.Write(encoding.GetBytes(postData), 0, encoding.GetByteCount(postData));
                }
            }

            // Add the end of the request.  Start with a newline
            string footer = "\r\n--" + boundary + "--\r\n";
            formDataStream.Write(encoding.GetBytes(footer), 0, encoding.GetByteCount(footer));

            // Dump the Stream into a byte[]
            formDataStream.Position = 0;
            // The whole form, file bytes included, is buffered in memory before it is sent.
            byte[] formData = new byte[formDataStream.Length];
            formDataStream.Read(formData, 0, formData.Length);
            formDataStream.Close();

            return formData;
        }

        /// <summary>
        /// Each getter GETs one service path and deserializes the JSON text. Any exception, from
        /// HTTP or from parsing, is swallowed and the getter returns null.
        /// </summary>
        public static List<HRepository> getRepositories()
        {
            try
            {
                string strResult = callGETWebAPI("ContentService/getRepositories");
                List<HRepository> hrList = HashUtil.FromJson<List<HRepository>>(strResult);
                return hrList;
            }
            catch (Exception exc)
            { }
            return null;
        }

        public static List<HClass> getDocumentClasses()
        {
            try
            {
                string strResult = callGETWebAPI("ContentService/getDocumentClasses");
                List<HClass> hcList = HashUtil.FromJson<List<HClass>>(strResult);
                return hcList;
            }
            catch (Exception exc)
            { }
            return null;
        }

        public static List<HCategory> getCategories()
        {
            try
            {
                string strResult = callGETWebAPI("SchemaService/getWorkCategories");
                List<HCategory> hcList = HashUtil.FromJson<List<HCategory>>(strResult);
                return hcList;
            }
            catch (Exception exc)
            { }
            return null;
        }

        public static List<HWorkType> getWorkTypes()
        {
            try
            {
                string strResult = callGETWebAPI("SchemaService/getWorkTypes");
                List<HWorkType> hwList = HashUtil.FromJson<List<HWorkType>>(strResult);
                return hwList;
            }
            catch (Exception exc)
            { }
            return null;
        }
        /// <summary>
        /// The text is URL encoded into the query.
        /// </summary>
        public static List<HParticipant> getParticipants(string text)
        {
            try
            {
                // The text is URL-encoded, so "a b" is sent as "a+b".
                string strResult = callGETWebAPI("IntegrationService/getSiteTypeAhead?text=" + WebUtility.UrlEncode(text));
                List<HParticipant> hhList = HashUtil.FromJson<List<HParticipant>>(strResult);
                return hhList;
            }
            catch (Exception exc)
            { }
            return null;
        }

        public static List<HParticipant> getRoles(string text)
        {
            try
            {
                // Same pattern as getParticipants, against the role search path.
                string strResult = callGETWebAPI("IntegrationService/getRoleTypeAhead?text=" + WebUtility.UrlEncode(text));
                List<HParticipant> hhList = HashUtil.FromJson<List<HParticipant>>(strResult);
                return hhList;
            }
            catch (Exception exc)
            { }
            return null;
        }

        /// <summary>
        /// Any login failure is rethrown as a new Exception whose message starts with "Failed to
        /// login." and includes the original message.
        /// </summary>
        private static void
        Authenticate(string strUserId, string strPassword)
        {
            try
            {
                string strResult = callLoginWebAPI("UserService/authenticateUser", strUserId, strPassword);
            }
            catch (Exception e)
            {
                throw new Exception("Failed to login. Error : " + e.Message);
            }
        }

        public static HUser Login(string strUserId, string strPassword)
        {
            try
            {
                // Authentication must succeed first so the stored token goes with the details
                // request. If it throws, Login returns null.
                Authenticate(strUserId, strPassword);
                string strResult = callGETWebAPI("UserService/getUserDetails?userid=" + WebUtility.UrlEncode(strUserId));
                HUser hUser = HashUtil.FromJson<HUser>(strResult);
                return hUser;
            }
            catch (Exception exc)
            { }
            return null;
        }
        /// <summary>
        /// Reads the whole file and sends the document metadata as a JSON DocInfo field and the
        /// bytes as a "file" part. Returns the response text, or null on any failure.
        /// </summary>
        public static string AddDocument(HDocument doc, string fileName)
        {

            try
            {
                byte[] fileData = HashUtil.GetFileStream(fileName);
                var parameters = new Dictionary<string, object>();
                parameters.Add("DocInfo", HashUtil.ToJson<HDocument>(doc));
                // The full fileName passed in becomes the multipart filename of the file part.
                parameters.Add("file", new FileParameter(fileData, fileName, "application/vnd.ms-outlook"));

                string postUrl = HashUtil.AppendChar(URL, '/') + "ContentService/addDocument";

                using (HttpWebResponse response = CallMultipartPostWebAPI(postUrl, parameters))
                {
                    StreamReader reader = new StreamReader(response.GetResponseStream());
                    string strResult = reader.ReadToEnd();
                    return strResult;
                }
            }
            catch (Exception exc)
            { }
            return null;
        }

        public static string SaveWork(List<HWork> hwList)
        {
            try
            {
                // The JSON POST wrappers serialize their argument, send it with CallPostWebAPI and
                // return the raw response text, or null on failure.
                string strResult = CallPostWebAPI("WorkService/saveWork", HashUtil.ToJson<List<HWork>>(hwList));
                return strResult;
            }
            catch (Exception exc)
            { }
            return null;
        }


        public static string UpdateSiteRoleEmails(List<HParticipant> pList)
        {
            try
            {
                string strResult = CallPostWebAPI("IntegrationService/addMultipleSites", HashUtil.ToJson<List<HParticipant>>(pList));
                return strResult;
            }
            catch (Exception exc)
            { }
            return null;
        }

        public static List<HParticipant> GetSiteRoleListFromEmails(List<string> emailList)
        {
            try
            {
                String strResult = CallPostWebAPI("IntegrationService/getSitesFromEmails", HashUtil.ToJson<List<String>>(emailList));
                // The response text is parsed as a list of HParticipant.
                List<HParticipant> hpList = HashUtil.FromJson<List<HParticipant>>(strResult);
                return hpList;
            }
            catch (Exception exc)
            { }
            return null;
        }

        public static HActivityType GetActivityTypeFromID(int actType) {
            try
            {
                // The integer ID is appended directly to the query string.
                String strResult = callGETWebAPI("SchemaService/getActivityTypeFromID?id="+actType);
                HActivityType hAt = HashUtil.FromJson<HActivityType>(strResult);
                return hAt;
            }
            catch (Exception exc)
            { }
            return null;
        }

        public static FForm GetFormFromDocument(string docId)
        {
            try
            {
                String strResult = callGETWebAPI("DocumentService/getJSONFromDocument?docId=" + docId);
                // The JSON text returned for the document is parsed into an FForm.
                FForm form = HashUtil.FromJson<FForm>(strResult);
                return form;
            }
            catch (Exception exc)
            { }
            return null;
        }

        public static string AddFromDocument(FForm form)
        {
            try
            {
                // The form is serialized to JSON and posted; the response text is returned
                // unparsed.
                string strResult = CallPostWebAPI("DocumentService/addJSONDocument", HashUtil.ToJson<FForm>(form));
                return strResult;
            }
            catch (Exception exc)
            { }
            return null;
        }

        /// <summary>
        /// One file part of a multipart post. A null FileName or ContentType is replaced by a
        /// default in GetMultipartFormData.
        /// </summary>
        public class FileParameter
        {
            public byte[] File { get; set; }
            public string FileName { get; set; }
            public string ContentType { get; set; }

            /// <summary>
            /// The shorter constructors chain down, passing null for the missing name and content
            /// type.
            /// </summary>
            public FileParameter(byte[] file) : this(file, null)
            {
            }

            public FileParameter(byte[] file, string filename) : this(file, filename, null)
            {
            }

            public FileParameter(byte[] file, string filename, string contenttype)
            {
                File = file;
                FileName = filename;
                ContentType = contenttype;
            }
        }

    }
}
