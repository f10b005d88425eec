/*
 * Round-trips LoggerParameters through JsonSerializer and a temporary text file, then installs the
 * loaded config with NILogger.setConfig. Console output is captured to check that a message on a
 * suppressed channel is dropped while one on another channel is written. Console.Out and the
 * logger config are both process-wide, so both are restored in the finally block.
 */
using System;
using System.IO;
using System.Linq;
using ni;
using ni.io.file;
using ni.serialization;
using ni.utils.log;
using Xunit;

namespace Program.Tests
{
	public class LogTests
	{
		[Fact]
		public void savedLoggerConfigLoadsBackAndItsChannelsAreSuppressed()
		{
			log.loadConfig();
			LoggerParameters saved = new LoggerParameters();
			saved.mySuppressedChannels.Add(new LoggerChannel("noisy"));
			saved.mySuppressedChannels.Add(new LoggerChannel("ai"));
			JsonSerializer json = new JsonSerializer();
			saved.serialize(json);
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
			new TextFile(path).write(json.serialize());
			LoggerParameters loaded = new LoggerParameters();
			loaded.unSerialize(JsonSerializer.create(path, false));
			File.Delete(path);
			// The channels come back in the order they were saved.
			Assert.Equal(new[] { "noisy", "ai" }, loaded.mySuppressedChannels.Select(c => c.channel));

			StringWriter output = new StringWriter();
			TextWriter console = Console.Out;
			NILogger.setConfig(loaded);
			Console.SetOut(output);
			try
			{
				log.i("red", "noisy", "hidden text");
				log.info("core", "shown {0}", 7);
			}
			finally
			{
				Console.SetOut(console);
				NILogger.setConfig(new LoggerParameters());
			}
			Assert.DoesNotContain("hidden text", output.ToString());
			Assert.Contains("[core] shown 7", output.ToString());
		}
	}
}
