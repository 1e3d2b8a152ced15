namespace Coma.Utility
{
    public static class Enum
    {
        /// <summary>
        /// enum 갯수를 리턴합니다.
        /// </summary>
        /// <typeparam name="T">enum 타입</typeparam>
        /// <returns>enum 갯수</returns>
        public static int Count<T>()
        {
            // Counts declared names, so aliased members sharing one value are each counted. A
            // non-enum T throws at runtime.
            return System.Enum.GetNames(typeof(T)).Length;
        }
    }
}
