/*
 * Converts between DateTime and milliseconds since 1970-01-01, picks random integers from a range,
 * reads trimmed lines or a JSON object from Unity Resources text assets, and waits on real time in
 * a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

namespace BRIVABEX
{
    public static class CMUtils
    {
        /// <summary>
        /// Its kind is Unspecified and DateTime subtraction ignores kind, so DateTime.Now converts
        /// as a local clock reading.
        /// </summary>
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1);

        // names the player may not take (lower case)
        public static readonly IEnumerable<string> DIRTY_WORDS = new string[]
        {
            "fuck", "shit", "bitch", "admin", "gm", "操", "傻逼", "妈的", "法轮", "官方", "客服"
        };

        public static DateTime CreateByMillisecondsSinceEpoch(long millisecondsSinceEpoch)
        {
            return Epoch.AddMilliseconds(millisecondsSinceEpoch);
        }

        public static long TotalMillisecondsSinceEpoch(this DateTime time)
        {
            // The cast drops fractions of a millisecond.
            return (long)(time - Epoch).TotalMilliseconds;
        }

        // count numbers from min..max (both in), each once unless repeat
        public static List<int> RandomTake(int min, int max, int count, bool repeat)
        {
            List<int> pool = new List<int>();
            for (int i = min; i <= max; i++)
            {
                pool.Add(i);
            }
            List<int> ret = new List<int>();
            // With repeat false the pool shrinks, so 1..3 with count 5 gives 3 numbers in random
            // order; with repeat true it gives 5. When min is greater than max the pool is empty
            // and so is the result. Range's upper bound is exclusive, so index always falls inside
            // the pool.
            while (ret.Count < count && pool.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, pool.Count);
                ret.Add(pool[index]);
                if (!repeat)
                {
                    pool.RemoveAt(index);
                }
            }
            return ret;
        }

        // the lines of a text, trimmed; empty ones left out when skipEmpty
        public static List<string> ReadLines(string text, bool skipEmpty)
        {
            List<string> lines = new List<string>();
            foreach (string line in text.Split('\n'))
            {
                // Trim also removes '\r', so text with CRLF line ends gives the same lines.
                string trimmed = line.Trim();
                if (!skipEmpty || trimmed.Length > 0)
                {
                    lines.Add(trimmed);
                }
            }
            return lines;
        }

        public static List<string> ReadLinesInFile(string resourcePath)
        {
            TextAsset textAsset = Resources.Load<TextAsset>(resourcePath);
            // A missing asset gives an empty list.
            return textAsset == null ? new List<string>() : ReadLines(textAsset.text, true);
        }

        public static JsonObject ReadJSONFromFile(string resourcePath)
        {
            TextAsset textAsset = Resources.Load<TextAsset>(resourcePath);
            // A missing asset gives null.
            return textAsset == null ? null : (JsonObject)SimpleJson.SimpleJson.DeserializeObject(textAsset.text);
        }

        // waits on real time, whatever Time.timeScale is
        public static IEnumerator WaitForRealSeconds(float time)
        {
            float end = Time.realtimeSinceStartup + time;
            // A time of 0 or less ends at once, without yielding a frame.
            while (Time.realtimeSinceStartup < end)
            {
                yield return null;
            }
        }
    }
}
