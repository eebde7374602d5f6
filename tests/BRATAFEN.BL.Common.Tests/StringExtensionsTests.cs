/*
 * xUnit tests for the string helpers: joining with a separator and an optional cap, small text
 * utilities, classifying paths and URLs, and taking a URL apart. Each test only asserts return
 * values for literal inputs. The second test of each pair pins the edge cases: empty input, the
 * truncation marker, schemes other than http and https, and a root URL with no path segment.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace BRATAFEN.BL.Common.Extensions.Tests
{
    public class StringExtensionsTests
    {
        [Fact]
        public void JoinsStrings()
        {
            var words = new List<string> { "a", "b", "c" };

            Assert.Equal("a;b;c", words.JoinOrEmpty(";"));
            // A null sequence yields an empty string. Join defaults to a comma separator, and a
            // cap of 3 on three items adds no dots.
            Assert.Equal("", ((IEnumerable<string>)null).JoinOrEmpty());
            Assert.Equal("a,b,c", words.Join());
            Assert.Equal("a-b-c", words.Join("-", 3));
            Assert.Equal("1,2", new[] { 1, 2 }.JoinStr());
        }

        [Fact]
        public void JoinPastMaxValuesEndsWithDots()
        {
            var words = new[] { "a", "b", "c" };

            // Items past the cap are dropped, and "..." is appended straight after the last kept
            // item, with no separator.
            Assert.Equal("a,b...", words.Join(",", 2));
            Assert.Equal("", new string[0].Join(",", 2));
        }

        [Fact]
        public void SmallTextHelpers()
        {
            Assert.Equal("a-1", "{0}-{1}".FormatWith("a", "1"));
            Assert.True("0123".IsNumeric());
            Assert.False("12a".IsNumeric());
            // Only the first character is upper-cased; the rest keeps its case, and null becomes
            // an empty string.
            Assert.Equal("Abc dEF", "abc dEF".UppercaseFirst());
            Assert.Equal("", ((string)null).UppercaseFirst());
            // The number text is rewritten with the named culture's decimal separator, and empty
            // input stays empty.
            Assert.Equal("1,5", "1.5".ToDoubleString("cs-CZ"));
            Assert.Equal("1.5", "1.5".ToDoubleString("en-US"));
            Assert.Equal("", "".ToDoubleString("en-US"));
            Assert.Equal("d", "".DefaultIfNullOrEmpty("d"));
            Assert.Equal("s", "s".DefaultIfNullOrEmpty("d"));
        }

        [Fact]
        public void ClassifiesAddresses()
        {
            // Only the absolute file path counts as local; the http URL and the relative path
            // don't. IsUri accepts http and https but not ftp or a host without a scheme.
            Assert.True("/tmp/file.txt".IsLocalPath());
            Assert.False("http://host/file.txt".IsLocalPath());
            Assert.False("relative/file.txt".IsLocalPath());
            Assert.True("https://host/a".IsUri());
            Assert.False("ftp://host/a".IsUri());
            Assert.False("host/a".IsUri());
            Assert.True("http://localhost:8080/a".IsLoopback());
            Assert.True("http://127.0.0.1/".IsLoopback());
            Assert.False("http://host/".IsLoopback());
            Assert.True("http://localhost/".IsLocalhost());
            Assert.True(("http://" + Environment.MachineName + "/a").IsLocalhost());
            Assert.False("http://host/".IsLocalhost());
        }

        [Fact]
        public void IsLoopbackAndIsLocalhostTakeHttpsButNoOtherScheme()
        {
            Assert.True("https://localhost/".IsLoopback());
            Assert.True("https://127.0.0.1:8443/a".IsLocalhost());
            Assert.False("ftp://localhost/".IsLoopback());
            Assert.False("ftp://localhost/".IsLocalhost());
        }

        [Fact]
        public void TakesAUrlApart()
        {
            // The parent ends at the last '/' of the path, with the query and fragment dropped,
            // and a root URL stays the root.
            Assert.Equal("http://host/app/sub/", "http://host/app/sub/page".GetParentUriString());
            Assert.Equal("http://host/", "http://host/".GetParentUriString());
            Assert.Equal("http://host/app/", "http://host/app/page?q=1#top".GetParentUriString());
            Assert.Equal("http://host/", "http://host/?q=1".GetParentUriString());
            // GetVirtualDir returns the folders before the page, with no leading or trailing
            // slash, or empty for a page at the root. It throws InvalidOperationException when the
            // path has no segment at all.
            Assert.Equal("app/sub", "http://host/app/sub/page".GetVirtualDir());
            Assert.Equal("", "http://host/page".GetVirtualDir());
            Assert.Throws<InvalidOperationException>(() => "http://host/".GetVirtualDir());
        }
    }
}
