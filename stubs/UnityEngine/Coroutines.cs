// Stand-in for UnityEngine's coroutines, WaitForEndOfFrame and WWW (plain, written from this project's callers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public class YieldInstruction {
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal bool done;
		internal int stepped;
	}

	internal static class Coroutines {
		internal static List<Coroutine> all = new List<Coroutine>();

		internal static Coroutine Start (MonoBehaviour owner, IEnumerator routine) {
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			if (routine == null) {
				co.done = true;
				return co;
			}
			Step(co);
			if (!co.done) all.Add(co);
			return co;
		}

		static void Step (Coroutine co) {
			co.stepped = Time.frame;
			try {
				if (!co.routine.MoveNext()) {
					co.done = true;
					return;
				}
			} catch (Exception e) {
				Debug.LogException(e, co.owner);
				co.done = true;
				return;
			}
			object y = co.routine.Current;
			if (y is IEnumerator) y = Start(co.owner, (IEnumerator)y);
			co.wait = y;
		}

		// endOfFrame false: after Update (null, a finished WWW or coroutine); true: the WaitForEndOfFrame ones.
		internal static void Run (bool endOfFrame) {
			int n = all.Count;
			for (int i = 0; i < n; i++) {
				Coroutine co = all[i];
				if (co.done || co.stepped == Time.frame) continue;
				if (!co.owner || !co.owner.gameObject.activeInHierarchy) {
					co.done = true;
					continue;
				}
				object w = co.wait;
				if ((w is WaitForEndOfFrame) != endOfFrame) continue;
				if (w is WWW && !((WWW)w).isDone) continue;
				if (w is Coroutine && !((Coroutine)w).done) continue;
				Step(co);
			}
			all.RemoveAll(c => c.done);
		}
	}

	public class WWW {
		static HttpClient client = new HttpClient();
		volatile bool done;
		string failure;
		byte[] data;

		public WWW (string url) : this(url, null) {
		}

		public WWW (string url, byte[] postData) {
			Task.Run(() => Fetch(url, postData));
		}

		async Task Fetch (string url, byte[] postData) {
			try {
				HttpResponseMessage r;
				if (postData == null) {
					r = await client.GetAsync(url);
				} else {
					ByteArrayContent body = new ByteArrayContent(postData);
					body.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
					r = await client.PostAsync(url, body);
				}
				data = await r.Content.ReadAsByteArrayAsync();
				if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
			} catch (Exception e) {
				failure = e.Message;
			}
			done = true;
		}

		public bool isDone { get { return done; } }
		public string error { get { return done ? failure : null; } }
		/// <summary>
		/// Read before isDone, this gives an empty array here, while Unity raises an error that the
		/// download is not ready yet.
		/// </summary>
		public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
	}
}
