// Small working replacement for the RocketNet sync client: the members that RocketSync calls,
// speaking GNU Rocket's protocol to the sync editor over TCP.
using System.Buffers.Binary;
using System.Net.Sockets;
using System.Text;

namespace RocketNet;

public class Device
{
	readonly string basePath;
	// A track's index on a connection is the order in which it was asked for.
	readonly List<Track> tracks = new();
	TcpClient client;
	BinaryReader reader;
	int lastRow;

	// The flag is not used: this client always syncs with the editor.
	public Device(string basePath, bool editor) => this.basePath = basePath;

	// Greets the editor and asks again for every track held; false when nothing answers.
	public bool Connect(string host, int port) => Talk(() =>
	{
		client?.Close();
		client = new TcpClient(host, port);
		reader = new BinaryReader(client.GetStream());
		Send(Encoding.ASCII.GetBytes("hello, synctracker!"));
		if (Encoding.ASCII.GetString(reader.ReadBytes(12)) != "hello, demo!")
			throw new IOException("not a sync editor");
		lastRow = -1;
		tracks.ForEach(Ask);
	});

	public Track GetTrack(string name)
	{
		var track = tracks.Find(t => t.name == name);
		if (track == null)
		{
			tracks.Add(track = new Track(name));
			if (client != null)
				Talk(() => Ask(track));
		}
		return track;
	}

	// Reads what the editor sent and sends the row when it changed; false when not connected.
	public bool Update(int row) => client != null && Talk(() =>
	{
		if (client.Client.Poll(0, SelectMode.SelectRead) && client.Available == 0)
			throw new IOException("the editor closed the connection");
		while (client.Available > 0)
		{
			byte command = reader.ReadByte();
			if (command == 0) // SET_KEY
				tracks[ReadInt()].keys[ReadInt()] = (BitConverter.Int32BitsToSingle(ReadInt()), reader.ReadByte());
			else if (command == 1) // DELETE_KEY
				tracks[ReadInt()].keys.Remove(ReadInt());
			else if (command == 3 || command == 4) // SET_ROW, PAUSE
				reader.ReadBytes(command == 3 ? 4 : 1);
			else if (command == 5) // SAVE_TRACKS
				SaveTracks();
			else
				throw new IOException("unknown command");
		}
		if (row != lastRow)
			Send([3, .. Int(lastRow = row)]);
	});

	// Writes each track's keys, a line each (row value interpolation), to basePath_name.track.
	public void SaveTracks()
	{
		foreach (var track in tracks)
			File.WriteAllLines($"{basePath}_{track.name}.track", track.keys.Select(k => FormattableString.Invariant($"{k.Key} {k.Value.value} {k.Value.interpolation}")));
	}

	void Ask(Track track) => Send([2, .. Int(track.name.Length), .. Encoding.ASCII.GetBytes(track.name)]);

	// The connection is dropped when a talk fails.
	bool Talk(Action talk)
	{
		try
		{
			talk();
			return true;
		}
		catch (Exception e) when (e is SocketException or IOException or ArgumentOutOfRangeException)
		{
			client?.Close();
			client = null;
			return false;
		}
	}

	void Send(byte[] data) => client.GetStream().Write(data);
	int ReadInt() => BinaryPrimitives.ReverseEndianness(reader.ReadInt32());
	static byte[] Int(int value) => BitConverter.GetBytes(BinaryPrimitives.ReverseEndianness(value));
}

public class Track
{
	public readonly string name;
	// Row to value and interpolation: 0 step, 1 linear, 2 smooth, 3 ramp.
	internal readonly SortedList<int, (float value, byte interpolation)> keys = new();
	public Track(string name) => this.name = name;

	// Outside the keys the first or last value holds; with none it is 0.
	public float GetValue(float row)
	{
		int i = keys.Keys.Count(r => r <= row) - 1;
		if (i < 0 || i == keys.Count - 1)
			return keys.Count == 0 ? 0 : keys.Values[Math.Max(i, 0)].value;
		var ((a, type), b) = (keys.Values[i], keys.Values[i + 1].value);
		float t = (row - keys.Keys[i]) / (keys.Keys[i + 1] - keys.Keys[i]);
		t = type == 0 ? 0 : type == 2 ? t * t * (3 - 2 * t) : type == 3 ? t * t : t;
		return a + (b - a) * t;
	}
}
