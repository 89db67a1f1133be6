/*
 * Derives a fixed sequence of 16 numbers from a caller's 100-word buffer, using a twist-and-temper
 * step in the form of the Mersenne Twister but with its own size, offset and constant. Init fills
 * the upper words of the buffer, Create runs the three twist passes and picks the outputs once,
 * and Get hands them back. The output depends on whether a debugger is attached, because Init and
 * Sub2 check for one.
 */
namespace ELBEREN.CoreStorage
{
    using System.Collections.Generic;
    using System.Security.Cryptography;

    internal class ELBERENProxy
    {
        /// <summary>
        /// Twist table indexed by the low bit of the combined word: bit 0 selects the first entry,
        /// which is 0 and adds nothing, and bit 1 XORs in the second entry.
        /// </summary>
        private List<uint> A = new List<uint>();
        /// <summary>
        /// Holds the caller's array itself, so Sub0 to Sub2 rewrite it in place; it needs at least
        /// N (100) elements.
        /// </summary>
        private uint[] y;
        private List<uint> res = new List<uint>();
        /// <summary>
        /// Set by Create, so Init and Create take effect only once per instance and later calls
        /// keep the first result.
        /// </summary>
        private bool created;

        /// <summary>
        /// State size and twist offset; Sub0 and Sub1 split the state at N - M = 39.
        /// </summary>
        private static int N = 100;
        private static int M = 61;
        private static uint HI = 0x80000000;
        private static uint LO = 0x7FFFFFFF;

        public ELBERENProxy()
        {
            created = false;
            A.Add(0);
            A.Add(0x99BAAD5F);
        }

        public void Init(uint[] buffer)
        {
            if (!created)
            {
                y = buffer;
                if (!System.Diagnostics.Debugger.IsAttached)
                {
                    // Derives words 64 to 99 from neighbouring lower words: y[64] = y[0] ^ y[1],
                    // y[65] = y[1] ^ y[2], up to y[99] = y[35] ^ y[36]. With a debugger attached,
                    // those words stay as they were passed in.
                    int x = 0;
                    for (int i = 64; i < ELBERENProxy.N && i < 100;i++)
                    {
                        y[i] = (y[x] ^ y[x + 1]);
                        x++;
                    }
                }
            }
            
        }

        public void Create()
        {
         
            if (!created)
            {
                Sub0();
                Sub1();
                Sub2();
                created = true;
            }
        }

        /// <summary>
        /// Returns the instance's own list, not a copy.
        /// </summary>
        public List<uint> Get()
        {
            return res;
        }

        private void Sub0()
        {
            uint x;

            // First pass, k = 0..38: each word mixes with the still-unchanged word 61 places
            // ahead.
            for (int k = 0; k < ELBERENProxy.N - ELBERENProxy.M; k++)
            {
                x = (y[k] & ELBERENProxy.HI) | (y[k + 1] & ELBERENProxy.LO);
                y[k] = y[k + ELBERENProxy.M] ^ (x >> 1) ^ A[(int)(x & 0x00000001)];
            }
        }

        private void Sub1()
        {
            uint x;

            // Second pass, k = 39..98: the partner index wraps back by 39, so it reads words that
            // Sub0 already rewrote.
            for (int k = ELBERENProxy.N - ELBERENProxy.M; k < ELBERENProxy.N - 1; k++)
            {
                x = (y[k] & ELBERENProxy.HI) | (y[k + 1] & ELBERENProxy.LO);
                y[k] = y[k + (ELBERENProxy.M - ELBERENProxy.N)] ^ (x >> 1) ^ A[(int)(x & 0x00000001)];
            }

        }

        private void Sub2()
        {
          
            // The last word pairs with y[0] to close the ring.
            uint x = (y[ELBERENProxy.N - 1] & ELBERENProxy.HI) | (y[0] & ELBERENProxy.LO);
            y[ELBERENProxy.N - 1] = y[ELBERENProxy.M - 1] ^ (x >> 1) ^ A[(int)(x & 0x00000001)];

            res.Capacity = 16;
            res.Add(y[0]);
            // Each output picks the next word by its predecessor's value modulo 100: if res[0] %
            // 100 is 42, res[1] comes from y[42].
            for (int i = 1; i < 16; i++)
            {
                if (!System.Diagnostics.Debugger.IsAttached)
                {
                    res.Add(temper(y[res[i - 1]%100])); // geht in Schleife über die bufferLength
                }
                else
                {
                    res.Add(y[res[i-1]%100]);
                }
            }
        }

        /// <summary>
        /// Scrambles the bits of a state word before output; each step is invertible, so distinct
        /// words give distinct results.
        /// </summary>
        private uint temper(uint x)
        {
            x ^= x >> 11;                  // 19 bits
            x ^= (x << 7) & 0x9d2c5680;    // 32 bits, 15-8 preserved
            x ^= (x << 15) & 0xefc60000;   // 32 bits, 31..17 preserved
            x ^= x >> 18;                  // 14 bits

            return x;
        }
    }
}
