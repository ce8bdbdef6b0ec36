// Stand-in for the Unity engine: coroutines and what they can wait on, WWW included.
using System;
using System.Collections;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// A running routine. It waits on what it yields: null (next frame), WaitForSeconds,
    /// WaitForEndOfFrame, WaitWhile, a nested IEnumerator or Coroutine, or a WWW request.
    /// It ends when its owner is destroyed or deactivated.
    /// </summary>
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        private object waitFor;
        private float resumeAt;
        private int stepTick;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Step()
        {
            stepTick = Scene.tick;
            try
            {
                if (!routine.MoveNext())
                {
                    done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Scene.Report(e);
                done = true;
                return;
            }
            waitFor = routine.Current;
            if (waitFor is IEnumerator nested)
                waitFor = owner.StartCoroutine(nested);
            else if (waitFor is WaitForSeconds wait)
                resumeAt = Time.time + wait.seconds;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (done)
                return false;
            if (owner == null || !owner.gameObject.activeInHierarchy)
            {
                done = true;
                return false;
            }
            if (stepTick >= Scene.tick || (waitFor is WaitForEndOfFrame) != endOfFrame)
                return false;
            if (waitFor is WaitForSeconds)
                return Time.time >= resumeAt;
            if (waitFor is WaitWhile condition)
                return !condition.predicate();
            if (waitFor is Coroutine nested)
                return nested.done;
            if (waitFor is WWW request)
                return request.Wait();
            return true;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public sealed class WaitWhile
    {
        internal readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    /// <summary>
    /// A GET request over HttpClient. The setting WWW_REWRITE ("fixed start=new start", several
    /// separated by ';') rewrites the start of a URL, so a fixed host of the code points at this machine.
    /// </summary>
    public class WWW
    {
        private readonly Task<string> request;

        public WWW(string url)
        {
            string rewritten = url;
            foreach (string rule in (Environment.GetEnvironmentVariable("WWW_REWRITE") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = rule.Split('=', 2);
                if (pair.Length == 2 && url.StartsWith(pair[0]))
                    rewritten = pair[1] + url.Substring(pair[0].Length);
            }
            request = Fetch(rewritten);
        }

        private static async Task<string> Fetch(string url)
        {
            using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
            {
                HttpResponseMessage response = await client.GetAsync(url);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync();
            }
        }

        public bool isDone { get { return request.IsCompleted; } }

        /// <summary>The frame that waits on a request takes as long as the request.</summary>
        internal bool Wait()
        {
            ((IAsyncResult)request).AsyncWaitHandle.WaitOne();
            return true;
        }

        public string error
        {
            get { return request.IsFaulted ? request.Exception.GetBaseException().Message : null; }
        }

        public string text { get { return request.IsCompletedSuccessfully ? request.Result : ""; } }
    }
}
