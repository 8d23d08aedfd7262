// Plain stand-in for the GNU Rocket sync editor: serves the keys of a file (a line each: track row
// value interpolation; # comments) on 127.0.0.1:1338 and prints each row it is sent.
using System.Buffers.Binary;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace RocketEditor;

public static class Editor
{
	public static void Main(string[] args)
	{
		var listener = new TcpListener(IPAddress.Loopback, 1338);
		listener.Start();
		Serve(listener, File.ReadAllLines(args[0]));
	}

	// Serves one connection after another until the listener stops.
	public static void Serve(TcpListener listener, string[] keyLines)
	{
		var keys = keyLines.Where(l => !l.StartsWith('#')).Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Where(k => k.Length == 4).ToList();
		while (true)
		{
			TcpClient client;
			try { client = listener.AcceptTcpClient(); }
			catch (Exception e) when (e is SocketException or InvalidOperationException) { return; }
			using (var stream = client.GetStream())
				try { Talk(new BinaryReader(stream), new BinaryWriter(stream), keys); }
				catch (IOException) { }
			Console.WriteLine("connection dropped");
		}
	}

	static void Talk(BinaryReader reader, BinaryWriter writer, List<string[]> keys)
	{
		if (Encoding.ASCII.GetString(reader.ReadBytes(19)) != "hello, synctracker!")
			return;
		writer.Write(Encoding.ASCII.GetBytes("hello, demo!"));
		for (int index = 0; ; index++)
		{
			while (reader.ReadByte() == 3) // SET_ROW
				Console.WriteLine("row " + BinaryPrimitives.ReverseEndianness(reader.ReadInt32()));
			// GET_TRACK, the only other command a demo sends
			string name = Encoding.ASCII.GetString(reader.ReadBytes(BinaryPrimitives.ReverseEndianness(reader.ReadInt32())));
			foreach (var key in keys.Where(k => k[0] == name))
			{
				writer.Write((byte)0); // SET_KEY
				foreach (int value in new[] { index, int.Parse(key[1]), BitConverter.SingleToInt32Bits(float.Parse(key[2], CultureInfo.InvariantCulture)) })
					writer.Write(BinaryPrimitives.ReverseEndianness(value));
				writer.Write(byte.Parse(key[3]));
			}
		}
	}
}
