/*
 * Exercises JsonSerializer: typed getters that convert between stored value kinds and fall back on
 * missing keys, in-place overwrite and nested writing, reading UTF-16 and UTF-8 files, float
 * arrays under a comma-decimal culture, and resource loading that yields null or throws.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using ni.io.file;
using ni.serialization;
using ni.utils.str;
using Xunit;

namespace Program.Tests
{
	public class JsonSerializerTests
	{
		[Fact]
		public void gettersGiveDefaultsForMissingKeysAndReadValuesWrittenAnyWay()
		{
			JsonSerializer json = new JsonSerializer();
			json.unSerialize("{\"i\": 3, \"f\": 2.5, \"s\": \"7\", \"b\": \"True\", \"o\": {\"k\": 1}, \"a\": [{\"k\": 2}]}");
			Assert.True(json.validate());
			Assert.Equal(3f, json.getFloat("i"));
			Assert.Equal(2, json.getInt("f"));
			Assert.Equal(7, json.getInt("s"));
			Assert.True(json.getBool("b"));
			Assert.Equal("2.5", json.getJSONNode("f").Value);
			// Assert.Same passes only because Str.create gives the same instance for equal text,
			// so the getter's Str is that very object.
			Assert.Same(Str.create("7"), json.getStr("s"));
			Assert.Same(Str.Empty, json.getStr("missing"));
			Assert.Null(json.getString("missing"));
			Assert.Null(json.getJSONNode("missing"));
			Assert.Null(json.getObject("missing"));
			Assert.Null(json.getArray("missing"));
			int value;
			// "alpha" is not a key, so the call reports false and leaves the given default 100 in
			// the out value.
			Assert.False(json.getInt("alpha", out value, 100));
			Assert.Equal(100, value);
			Assert.True(json.getInt("i", out value, 100));
			Assert.Equal(3, value);
			Assert.Equal(1, json.getObject("o").getInt("k"));
			Assert.Equal(2, json.getArray("a").getItem(0).getInt("k"));

			json.unSerialize("{ not json");
			Assert.False(json.validate());
		}

		[Fact]
		public void addOverwritesInPlaceAndNestedPartsSaveWithTheWhole()
		{
			JsonSerializer json = new JsonSerializer();
			json.add("a", 1);
			json.add("b", "x");
			// Writing "a" again replaces its value where it stands, so "a" stays first in the
			// output.
			json.add("a", true);
			json.addObject("o").add("k", Str.create("v"));
			json.addArray("arr", null).addItem().add("f", 0.5f);
			Assert.Equal("{\"a\":true,\"b\":\"x\",\"o\":{\"k\":\"v\"},\"arr\":[{\"f\":0.5}]}", json.serializeWithoutIndent());

			JsonSerializer back = new JsonSerializer();
			// The indented text parses back to the same compact output, so nesting and key order
			// survive a round trip.
			back.unSerialize(json.serialize());
			Assert.Equal(json.serializeWithoutIndent(), back.serializeWithoutIndent());
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void readsFilesInUtf16AndUtf8(bool utf16)
		{
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
			new TextFile(path, utf16 ? Encoding.Unicode : new UTF8Encoding(false)).write("{\"text\": \"Да\"}");
			try
			{
				Assert.Equal("Да", JsonSerializer.create(path, false).getString("text"));
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public void floatArrayWrittenUnderACommaCultureParsesBack()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			// de-DE writes decimals with a comma, so both conversion directions run with a
			// separator other than the point.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				Assert.Equal(new[] { 1.5f, 2f }, SerializerHelper.floatArrayFromString(SerializerHelper.stringFromArray(new[] { 1.5f, 2f })));
			}
			finally
			{
				// CurrentCulture belongs to the thread, so it is restored for later tests on that
				// thread.
				CultureInfo.CurrentCulture = culture;
			}
		}

		[Fact]
		public void aMissingResourceIsNullUnlessItIsRequired()
		{
			Assert.Null(JsonSerializer.createFromTextFile(Str.create("Common"), Str.create("Config/none"), false));
			Assert.Throws<FileNotFoundException>(() => JsonSerializer.createFromTextFile(Str.create("Config/none"), true));
		}
	}
}
