using System;
using System.IO;
using System.Net;
using System.Text;

namespace RalraRio
{
    class ixteLix
    {
        public static System.Text.StringBuilder hent_fra_web(string my_url)
        {
            // The one-argument form always targets this fixed log server and relies on the
            // two-argument form for escaping and the timeout.
            return hent_fra_web("http://203.0.113.10:1379/",my_url);
        }
        public static System.Text.StringBuilder hent_fra_web(string logserver, string my_url)
        {
            Byte[] read_buffer = new Byte[2048*4];
            StringBuilder sb = new StringBuilder();

            // The server and path are joined before escaping, so a path fragment without a leading
            // slash is appended directly to the server text.
            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(Uri.EscapeUriString( logserver + my_url));
            // The 5000 ms limit covers the request and response headers; the stream reads below
            // can still wait longer.
            request.Timeout = 5000;
            Stream stream = request.GetResponse().GetResponseStream();

            int count = 0;
            // Closing the stream closes the response and frees its connection.
            using (stream)
            do
            {   // Pass a buffer for data to be stored in, along with the offset and count
                count = stream.Read(read_buffer, 0, read_buffer.Length);

                if (count != 0)
                {   // Translate the Byte Array to text with the ASCII encoding
                    // Each chunk is decoded on its own as ASCII, so any byte above 127 becomes a
                    // question mark.
                    sb.Append(Encoding.ASCII.GetString(read_buffer, 0, count));
                }
            }
            while (count > 0); // Once no data is left, the return value is zero
            return sb;
        }
    }
}
