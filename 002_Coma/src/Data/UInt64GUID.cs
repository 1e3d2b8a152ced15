/*
 * Builds 64-bit identifiers by packing whole seconds since a fixed reference moment, a
 * caller-supplied one-byte ID and a rolling counter shared across threads into one ulong.
 */
using Coma.Network;
using System;
using System.Threading;

namespace Coma.Data {
    public class UInt64GUID {
        static int _count = 0;

        static public ulong GenerateGUID(byte ID) {
            ulong guid = 0;
            DateTime reference = new DateTime(2014, 11, 1);
            TimeSpan duration   = DateTime.UtcNow.Subtract(reference);
            ulong timeStamp     = (ulong)duration.TotalSeconds;
            ulong ID64          = (ulong)ID;

            // Resets the shared counter to zero once it reaches 0x1000000, so the masked increment
            // stays within 24 bits.
            Interlocked.CompareExchange(ref _count, 0, 0x1000000);
            ulong count64       = (ulong)(Interlocked.Increment(ref _count) & 0xFFFFFF);

            timeStamp <<= 32; //32bit ( Second of 4-byte )
            // For ID 5 and count 1, the low 32 bits become 0x05000001.
            ID64      <<= 24; // 8bit ( ID of 1-byte )
                              //24bit ( Count of 3-byte )

            guid = timeStamp | ID64 | count64;

            return guid;
        }
    }
}
