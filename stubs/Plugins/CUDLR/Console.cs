// Replacement for the CUDLR remote console: the console log and the /console/run route that runs [Command] methods.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace CUDLR
{
    public static class Console
    {
        static readonly object s_lock = new object();
        static StringBuilder s_capture;     // collects the log while a command runs

        /// <summary>Logs a line to the command's answer (when one runs) and to Debug.Log.</summary>
        public static void Log(string text)
        {
            lock (s_lock)
            {
                if (s_capture != null)
                {
                    s_capture.Append(text).Append('\n');
                }
            }
            Debug.Log(text);
        }

        /// <summary>
        /// Runs the command line in the "command" query parameter and answers with what it logged:
        /// the first word names a static [Command] method, the other words are its arguments
        /// (double quotes group words).
        /// </summary>
        [Route("^/console/run$")]
        public static void Run(RequestContext context)
        {
            string[] words = Split(QueryValue(context.Request.RawUrl, "command"));
            string name = words.Length > 0 ? words[0] : string.Empty;
            MethodInfo method = FindCommand(name);
            string answer;
            if (method == null)
            {
                answer = "Command " + name + " not found.";
            }
            else
            {
                lock (s_lock)
                {
                    s_capture = new StringBuilder();
                }
                try
                {
                    string[] args = new string[words.Length - 1];
                    Array.Copy(words, 1, args, 0, args.Length);
                    method.Invoke(null, method.GetParameters().Length == 0 ? null : new object[] { args });
                }
                catch (TargetInvocationException e)
                {
                    Log("Command " + name + " failed: " + e.InnerException.Message);
                }
                lock (s_lock)
                {
                    answer = s_capture.ToString();
                    s_capture = null;
                }
            }
            context.Response.WriteString(answer, "text/plain");
        }

        static MethodInfo FindCommand(string name)
        {
            foreach (MethodInfo m in Server.StaticMethods())
            {
                CommandAttribute attr = m.GetCustomAttribute<CommandAttribute>();
                if (attr == null || attr.m_command != name)
                {
                    continue;
                }
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0 || (ps.Length == 1 && ps[0].ParameterType == typeof(string[])))
                {
                    return m;
                }
            }
            return null;
        }

        /// <summary>The url-decoded value of a query parameter, or empty.</summary>
        static string QueryValue(string rawUrl, string key)
        {
            int q = rawUrl.IndexOf('?');
            if (q < 0)
            {
                return string.Empty;
            }
            foreach (string pair in rawUrl.Substring(q + 1).Split('&'))
            {
                int eq = pair.IndexOf('=');
                string k = eq < 0 ? pair : pair.Substring(0, eq);
                if (Uri.UnescapeDataString(k) == key)
                {
                    return eq < 0 ? string.Empty : System.Net.WebUtility.UrlDecode(pair.Substring(eq + 1));
                }
            }
            return string.Empty;
        }

        /// <summary>Splits on white space; double quotes group words and are dropped.</summary>
        static string[] Split(string line)
        {
            List<string> words = new List<string>();
            StringBuilder word = new StringBuilder();
            bool inQuotes = false;
            bool inWord = false;
            foreach (char c in line)
            {
                if (c == '"')
                {
                    inQuotes = !inQuotes;
                    inWord = true;
                }
                else if (char.IsWhiteSpace(c) && !inQuotes)
                {
                    if (inWord)
                    {
                        words.Add(word.ToString());
                        word.Clear();
                        inWord = false;
                    }
                }
                else
                {
                    word.Append(c);
                    inWord = true;
                }
            }
            if (inWord)
            {
                words.Add(word.ToString());
            }
            return words.ToArray();
        }
    }
}
