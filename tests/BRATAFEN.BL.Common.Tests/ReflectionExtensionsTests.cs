/*
 * xUnit tests for the reflection-based property helpers: reading by name or PropertyInfo, listing
 * properties, checking types, and setting values converted from other types or text. Everything
 * runs against the nested Sample class, whose Broken getter throws to exercise the failure path.
 * One test switches the thread's current culture and restores it in a finally block.
 */
using System;
using System.Globalization;
using Xunit;

namespace BRATAFEN.BL.Common.Extensions.Tests
{
    public class ReflectionExtensionsTests
    {
        class Sample
        {
            public int Id { get; set; }
            public int? Count { get; set; }
            public string Name { get; set; }
            public double Ratio { get; set; }
            /// <summary>
            /// The getter throws on every call, so reading Broken by name must fall back to the
            /// default.
            /// </summary>
            public int Broken => throw new InvalidOperationException();
        }

        [Fact]
        public void ReadsPropertiesByName()
        {
            var sample = new Sample { Id = 3, Count = 4, Name = "x" };

            Assert.Equal(3, sample.GetPropertyValue("Id"));
            Assert.Equal("x", sample.GetPropertyValue(sample.GetPropertyInfo("Name")));
            // The default is returned for a missing property and for a property whose value is
            // null. A null object gives an empty string.
            Assert.Equal("n/a", sample.GetPropertyValue("Missing", "n/a"));
            Assert.Equal("n/a", new Sample().GetPropertyValue("Name", "n/a"));
            Assert.Equal("", ((object)null).GetPropertyValue("Id"));
            // The nullable Count is reported as int, not int?.
            Assert.Equal(typeof(int), sample.GetPropertyType("Count"));
            // Names come back in declaration order and include the read-only Broken property.
            Assert.Equal(new[] { "Id", "Count", "Name", "Ratio", "Broken" }, typeof(Sample).GetPropertyNameList());
            Assert.Equal(5, typeof(Sample).GetPropertyInfoList().Count);
            Assert.True(sample.PropertyExists("Ratio"));
            Assert.False(sample.PropertyExists("Missing"));
            Assert.True(typeof(Sample).PropertyExists("Id"));
            // GetUnderlyingType unwraps Nullable<T> and returns other types unchanged.
            Assert.Equal(typeof(double), typeof(double?).GetUnderlyingType());
            Assert.Equal(typeof(string), typeof(string).GetUnderlyingType());
        }

        [Fact]
        public void GetPropertyValueGivesTheDefaultWhenTheGetterThrows()
        {
            Assert.Equal("broken", new Sample().GetPropertyValue("Broken", "broken"));
        }

        [Fact]
        public void SetsPropertiesFromValuesOrText()
        {
            var sample = new Sample();

            Assert.True(sample.TrySetPropertyValue("Id", "42"));
            // Values are converted to the property type: the string "42" becomes an int, and the
            // long 7 becomes an int?.
            Assert.True(sample.TrySetPropertyValue("Count", 7L));
            Assert.True(sample.TrySetPropertyValue("Name", "y"));
            Assert.Equal(42, sample.Id);
            Assert.Equal(7, sample.Count);
            Assert.Equal("y", sample.Name);
        }

        [Fact]
        public void TrySetPropertyValueRules()
        {
            var sample = new Sample { Id = 5, Count = 4 };
            var culture = CultureInfo.CurrentCulture;
            // cs-CZ uses a comma as the decimal separator, yet "1.5" still becomes 1.5, so the
            // conversion doesn't follow the current culture. The finally block restores the
            // culture for the other tests.
            CultureInfo.CurrentCulture = new CultureInfo("cs-CZ");
            try
            {
                Assert.True(sample.TrySetPropertyValue("Ratio", "1.5"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            Assert.Equal(1.5, sample.Ratio);
            // Empty text sets a nullable property to null. Unconvertible text returns false and
            // leaves the old value, and an unknown name also returns false.
            Assert.True(sample.TrySetPropertyValue("Count", ""));
            Assert.Null(sample.Count);
            Assert.False(sample.TrySetPropertyValue("Id", "x"));
            Assert.Equal(5, sample.Id);
            Assert.False(sample.TrySetPropertyValue("Missing", 1));
        }
    }
}
