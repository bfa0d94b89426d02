/*
 * The data a SmartFormats converter takes and gives: held in memory (Status has Memory, read through
 * Stream) or in a file (FileName).
 */
using System;
using System.IO;

namespace Zaltenor.SmartFormats {
	[Flags]
	public enum ConvStatus {
		Memory = 1
	}

	public interface IConvData {
		ConvStatus Status { get; }
		Stream Stream { get; }
		string FileName { get; }
	}

	public class ConvData : IConvData {
		public ConvStatus Status { get; private set; }
		public Stream Stream { get; private set; }
		public string FileName { get; private set; }

		public static ConvData CreateFromFile(string path, string format) {
			return new ConvData { FileName = path };
		}

		public static ConvData CreateFromBytes(byte[] data) {
			return new ConvData { Status = ConvStatus.Memory, Stream = new MemoryStream(data) };
		}

		internal Stream OpenInput() {
			return (Status & ConvStatus.Memory) != 0 ? Stream : File.OpenRead(FileName);
		}
	}
}
