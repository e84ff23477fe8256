using System.Collections.Generic;
using PELRIMEX.IO.File.Data;
using Xunit;
using ZenleRix.Pribelio;

namespace ZenleRix.Tests
{
    public class CommandTests
    {
        [Fact]
        public void PesHandsTheSessionsSpecialProductsToTheManager()
        {
            List<int> lstCacheSizes = new List<int>();
            OFCPribelioService.OnCreateSpecialPELRIMEXProject = (ref Dictionary<object, PELRIMEXProduct> dicCache) =>
            {
                lstCacheSizes.Add(dicCache.Count);
                dicCache[dicCache.Count] = new PELRIMEXProduct("CH-100", "1A", "L1", "A1");
            };
            try
            {
                CadHost.Run("PES\n");
                string sOutput = CadHost.Run("PES\n");

                // The cache lives for the session; the manager is a window, which Mono cannot show.
                Assert.Equal(new[] { 0, 1 }, lstCacheSizes);
                Assert.Contains("Unhandled exception in PES", sOutput);
                Assert.Contains("PresentationFramework", sOutput);
            }
            finally
            {
                OFCPribelioService.OnCreateSpecialPELRIMEXProject = null;
            }
        }

        [Fact]
        public void TypfixFromTheHostAsksTheContentLibraryForItsAuthors()
        {
            string sOutput = CadHost.Run("TYPFIX\n");

            // The authors come from PELRIMEX.Common.Interface's cache, whose models hold WPF images, which Mono lacks.
            Assert.Contains("Unhandled exception in TYPFIX", sOutput);
            Assert.Contains("ServiceCache", sOutput);
        }
    }
}
