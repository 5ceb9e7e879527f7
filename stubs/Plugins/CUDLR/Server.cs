// Replacement for the CUDLR remote console: the HTTP server component that answers console and [Route] requests.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace CUDLR
{
    /// <summary>
    /// Listens on 127.0.0.1 at Port from Start on. A background thread queues the requests; Update
    /// answers them on the main thread with the static [Route] method whose regexes match the path
    /// and HTTP method, or 404.
    /// </summary>
    public class Server : MonoBehaviour
    {
        public int Port = 55055;

        HttpListener listener;
        readonly ConcurrentQueue<HttpListenerContext> requests = new ConcurrentQueue<HttpListenerContext>();

        void Start()
        {
            listener = new HttpListener();
            // Only the loopback address is bound, so only clients on the same machine can connect,
            // whereas CUDLR itself listens on every interface so that a browser on another machine
            // can reach the device.
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            HttpListener l = listener;
            Thread accept = new Thread(() =>
            {
                try
                {
                    while (l.IsListening)
                    {
                        requests.Enqueue(l.GetContext());
                    }
                }
                catch (Exception)
                {
                    // The listener was stopped.
                }
            });
            accept.IsBackground = true;
            accept.Start();
            Debug.Log("[CUDLR] Console at http://127.0.0.1:" + Port + "/");
        }

        void Update()
        {
            HttpListenerContext context;
            while (requests.TryDequeue(out context))
            {
                Answer(context);
            }
        }

        void OnDestroy()
        {
            Stop();
        }

        void OnApplicationQuit()
        {
            Stop();
        }

        void Stop()
        {
            if (listener != null)
            {
                listener.Close();
                listener = null;
            }
        }

        static void Answer(HttpListenerContext http)
        {
            RequestContext context = new RequestContext(http);
            string path = http.Request.Url.AbsolutePath;
            try
            {
                MethodInfo handler = FindRoute(path, http.Request.HttpMethod);
                if (handler == null)
                {
                    http.Response.StatusCode = 404;
                    context.Response.WriteString("Not found: " + path, "text/plain");
                }
                else
                {
                    handler.Invoke(null, new object[] { context });
                }
            }
            catch (Exception e)
            {
                Exception cause = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Debug.Log("[CUDLR] " + path + " failed: " + cause);
                try
                {
                    http.Response.StatusCode = 500;
                    context.Response.WriteString(cause.Message, "text/plain");
                }
                catch (Exception)
                {
                    // The answer had already started.
                }
            }
            http.Response.Close();
        }

        static MethodInfo FindRoute(string path, string httpMethod)
        {
            foreach (MethodInfo m in StaticMethods())
            {
                foreach (RouteAttribute route in m.GetCustomAttributes<RouteAttribute>())
                {
                    if (route.m_route.IsMatch(path) && route.m_methods.IsMatch(httpMethod))
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The static methods of the loaded assemblies that can carry [Route] or [Command]: this one
        /// (Assembly-CSharp) and those referencing it.
        /// </summary>
        internal static IEnumerable<MethodInfo> StaticMethods()
        {
            Assembly own = typeof(Server).Assembly;
            string ownName = own.GetName().Name;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a != own && Array.Find(a.GetReferencedAssemblies(), n => n.Name == ownName) == null)
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t == null)
                    {
                        continue;
                    }
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        yield return m;
                    }
                }
            }
        }
    }
}
