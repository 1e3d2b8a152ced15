/*
 * Records one buff by key, with registration and expiry times.
 */
using System;

namespace CommonDataClass
{
    public class BuffInfo
    {
        public long buffKey;
        public DateTime regDate;
        public DateTime expireDate;

        public BuffInfo() { }
    }
}
