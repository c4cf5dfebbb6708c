// Stand-in for the video-texture player plug-in (MediaPlayerCtrl): it draws nothing, but opens
// its source, reads the clip's length from the MP4 header and keeps the playback position.
using System;
using System.IO;
using System.Net.Http;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public enum MEDIAPLAYER_STATE { NOT_READY, READY, END, PLAYING, PAUSED, STOPPED, ERROR }

	public bool m_bAutoPlay = true;
	public string m_strFileName;

	MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;
	string source;
	int openFrame;
	double position, length;

	void Start() {
		if (!string.IsNullOrEmpty(m_strFileName)) Load(m_strFileName);
	}

	// The source is opened on a later frame.
	public void Load(string fileName) {
		source = fileName;
		state = MEDIAPLAYER_STATE.NOT_READY;
		position = 0;
		openFrame = EngineHost.Frames + 1;
	}

	public void Play() {
		if (state == MEDIAPLAYER_STATE.READY || state == MEDIAPLAYER_STATE.PAUSED || state == MEDIAPLAYER_STATE.STOPPED)
			state = MEDIAPLAYER_STATE.PLAYING;
	}

	public void Pause() {
		if (state == MEDIAPLAYER_STATE.PLAYING) state = MEDIAPLAYER_STATE.PAUSED;
	}

	public void UnLoad() {
		source = null;
		position = 0;
		state = MEDIAPLAYER_STATE.NOT_READY;
	}

	public int GetSeekPosition() { return (int)(position * 1000); }

	public MEDIAPLAYER_STATE GetCurrentState() { return state; }

	void Update() {
		if (source != null && state == MEDIAPLAYER_STATE.NOT_READY && EngineHost.Frames >= openFrame) Open();
		else if (state == MEDIAPLAYER_STATE.PLAYING) {
			position = Math.Min(position + Time.deltaTime, length);
			if (position >= length) state = MEDIAPLAYER_STATE.END;
		}
	}

	void Open() {
		try {
			byte[] data = source.StartsWith("http://") || source.StartsWith("https://")
				? new HttpClient().GetByteArrayAsync(source).Result
				: File.ReadAllBytes(Path.IsPathRooted(source) ? source : Path.Combine(Application.persistentDataPath, source));
			length = Mp4Duration(data, 0, data.Length);
		} catch (Exception e) {
			Debug.Log("MediaPlayerCtrl: cannot open " + source + ": " + e.Message);
			length = -1;
		}
		state = length <= 0 ? MEDIAPLAYER_STATE.ERROR : m_bAutoPlay ? MEDIAPLAYER_STATE.PLAYING : MEDIAPLAYER_STATE.READY;
	}

	// Seconds from the moov/mvhd box (timescale and duration), or -1 when there is none.
	static double Mp4Duration(byte[] d, long start, long end) {
		for (long at = start; at + 8 <= end;) {
			long size = ReadUInt(d, at, 4), header = 8;
			string type = System.Text.Encoding.ASCII.GetString(d, (int)at + 4, 4);
			if (size == 1) { size = ReadUInt(d, at + 8, 8); header = 16; }
			else if (size == 0) size = end - at;
			if (size < header || at + size > end) break;
			if (type == "moov") return Mp4Duration(d, at + header, at + size);
			if (type == "mvhd") {
				bool v1 = d[at + header] == 1;
				long scaleAt = at + header + (v1 ? 20 : 12);
				long timescale = ReadUInt(d, scaleAt, 4), duration = ReadUInt(d, scaleAt + 4, v1 ? 8 : 4);
				return timescale > 0 ? (double)duration / timescale : -1;
			}
			at += size;
		}
		return -1;
	}

	static long ReadUInt(byte[] d, long at, int bytes) {
		long v = 0;
		for (int i = 0; i < bytes; i++) v = (v << 8) | d[at + i];
		return v;
	}
}
