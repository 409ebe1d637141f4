/*
 * Load passes for StressTestBase: each call either solves a freshly generated linear system whose
 * solution is known in advance or fills and rereads a 16 MiB buffer, chosen by TestMemory, and
 * returns false on any mismatch.
 */
using System;
using System.Threading;
using Intel.Overclocking.SDK.ProcessLauncher;

namespace IronCity.Core.Client.StressTesting
{
    /// <summary>
    /// Stability test: the processor test solves dense linear systems (Gaussian elimination with
    /// partial pivoting) and checks each solution; the memory test writes patterns through a large
    /// buffer and reads them back. A wrong result fails the test.
    /// </summary>
    public class TestLinPac : StressTestBase
    {
        private const int MatrixSize = 96;
        private const int MemoryBlockSize = 16 * 1024 * 1024;

        // The load runs in this process, so neither the client library nor the process launcher is needed.
        public TestLinPac(IClientLibrary clientLibrary, IProcessLibrary processLibrary)
        {
        }

        /// <summary>
        /// Read on every pass, so switching it affects the next pass of each worker.
        /// </summary>
        public bool TestMemory { get; set; }

        protected override bool RunLoad(CancellationToken token)
        {
            return TestMemory ? RunMemoryPass(token) : RunLinearSystemPass();
        }

        private static bool RunLinearSystemPass()
        {
            var random = new Random(Thread.CurrentThread.ManagedThreadId ^ Environment.TickCount);
            int n = MatrixSize;
            var a = new double[n, n];
            var x = new double[n];
            var b = new double[n];
            for (int i = 0; i < n; i++)
            {
                x[i] = random.NextDouble() - 0.5;
                for (int j = 0; j < n; j++)
                {
                    // Adding n to the diagonal makes the matrix strictly diagonally dominant: the
                    // 95 other entries in a row sum to at most 47.5 in size against a diagonal of
                    // at least 95.5, so it is nonsingular and rounding stays small.
                    a[i, j] = random.NextDouble() - 0.5 + (i == j ? n : 0);
                }
            }
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    // b = A·x, so the random x is the exact answer to compare against.
                    b[i] += a[i, j] * x[j];
                }
            }

            for (int k = 0; k < n; k++)
            {
                int pivot = k;
                for (int i = k + 1; i < n; i++)
                {
                    if (Math.Abs(a[i, k]) > Math.Abs(a[pivot, k]))
                    {
                        pivot = i;
                    }
                }
                // Swaps whole rows of A and the matching entries of b so the equations stay
                // unchanged.
                for (int j = 0; j < n; j++)
                {
                    var t = a[k, j]; a[k, j] = a[pivot, j]; a[pivot, j] = t;
                }
                var tb = b[k]; b[k] = b[pivot]; b[pivot] = tb;

                for (int i = k + 1; i < n; i++)
                {
                    double factor = a[i, k] / a[k, k];
                    for (int j = k; j < n; j++)
                    {
                        a[i, j] -= factor * a[k, j];
                    }
                    b[i] -= factor * b[k];
                }
            }

            for (int i = n - 1; i >= 0; i--)
            {
                double sum = b[i];
                for (int j = i + 1; j < n; j++)
                {
                    sum -= a[i, j] * b[j];
                }
                // Back substitution overwrites b with the solution, using entries already solved
                // below row i.
                b[i] = sum / a[i, i];
                if (Math.Abs(b[i] - x[i]) > 1e-9)
                {
                    return false;
                }
            }
            return true;
        }

        private static bool RunMemoryPass(CancellationToken token)
        {
            var block = new long[MemoryBlockSize / sizeof(long)];
            // Upper 32 bits hold the tick count, lower 32 are fixed; xor with the index gives
            // every word a different value.
            long pattern = ((long)Environment.TickCount << 32) | 0x5A5A5A5AL;
            for (int i = 0; i < block.Length && !token.IsCancellationRequested; i++)
            {
                block[i] = pattern ^ i;
            }
            // A cancelled pass stops early and returns true, so cancellation is never reported as
            // a memory error.
            for (int i = 0; i < block.Length && !token.IsCancellationRequested; i++)
            {
                if (block[i] != (pattern ^ i))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
