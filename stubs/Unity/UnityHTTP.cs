// Stand-in for the UnityHTTP request library, handing on to HttpClient. Only what the app calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace HTTP
{
	public class Response
	{
		public int status;
		public byte[] Bytes;

		public string Text
		{
			get { return Encoding.UTF8.GetString(Bytes); }
		}
	}

	public class Request
	{
		private static readonly HttpClient sClient = new HttpClient();

		private readonly string mMethod;
		private readonly string mUrl;

		public Dictionary<string, string> headers = new Dictionary<string, string>();
		public byte[] Bytes;
		/// <summary>
		/// Set when the request could not be made (bad URL, refused connection); an HTTP error
		/// status is a response, not an exception.
		/// </summary>
		public Exception exception;
		public Response response;

		public Request(string aMethod, string aUrl)
		{
			mMethod = aMethod;
			mUrl = aUrl;
		}

		/// <summary>
		/// Starts the request; the coroutine that yields it waits until the answer is in.
		/// </summary>
		public IEnumerator Send()
		{
			Task<Response> task = Fetch();
			while (!task.IsCompleted)
				yield return null;
			if (task.IsFaulted)
				exception = task.Exception.GetBaseException();
			else
				response = task.Result;
		}

		private async Task<Response> Fetch()
		{
			HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(mMethod), mUrl);
			string contentType = null;
			foreach (KeyValuePair<string, string> header in headers)
			{
				// Null values are not sent, and the content length is computed from the body.
				if (header.Value == null || header.Key.Equals("Content-length", StringComparison.OrdinalIgnoreCase))
					continue;
				if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
					contentType = header.Value;
				else
					message.Headers.TryAddWithoutValidation(header.Key, header.Value);
			}
			if (Bytes != null || mMethod != "GET")
			{
				message.Content = new ByteArrayContent(Bytes ?? new byte[0]);
				if (contentType != null)
					message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
			}
			using (HttpResponseMessage answer = await sClient.SendAsync(message))
			{
				return new Response { status = (int)answer.StatusCode, Bytes = await answer.Content.ReadAsByteArrayAsync() };
			}
		}
	}
}
