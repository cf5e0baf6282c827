using System.Collections.Generic;

namespace WelviLio.Util
{
    public static class ListOps
    {
        /// <summary>
        /// Splits a list into the given number of parts of near-equal size, keeping the order.
        /// </summary>
        public static List<List<T>> Split<T>(List<T> list, int parts)
        {
            var result = new List<List<T>>();
            int start = 0;
            for (int i = 0; i < parts; i++)
            {
                int size = (list.Count - start) / (parts - i);
                result.Add(list.GetRange(start, size));
                start += size;
            }
            return result;
        }
    }
}
