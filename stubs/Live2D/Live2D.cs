// Stand-in for the Live2D Cubism 2 SDK (live2d): models, parameters and motions keep their values; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace live2d
{
	public static class Live2D
	{
		public static void init() { }
	}

	public static class UtSystem
	{
		public static long getUserTimeMSec() => (long)(Time.time * 1000);
	}

	public class ALive2DModel
	{
		internal readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
		public void setParamFloat(string paramId, float value) => parameters[paramId] = value;
	}

	public class Live2DModelUnity : ALive2DModel
	{
		readonly Dictionary<int, Texture2D> textures = new Dictionary<int, Texture2D>();
		readonly Dictionary<int, Color> textureColors = new Dictionary<int, Color>();
		Matrix4x4 matrix;

		/// <summary>
		/// buf is ignored and an empty model comes back, whereas the SDK builds the model from the
		/// moc data in buf.
		/// </summary>
		public static Live2DModelUnity loadModel(byte[] buf) => new Live2DModelUnity();
		/// <summary>
		/// Always 0 here, while the SDK gives the canvas width set in the model.
		/// </summary>
		public float getCanvasWidth() => 0f;
		public void setTexture(int textureNo, Texture2D texture) => textures[textureNo] = texture;
		public void setTextureColor(int textureNo, float r, float g, float b) => textureColors[textureNo] = new Color(r, g, b);
		public void releaseModelTextureNo(int textureNo) => textures.Remove(textureNo);
		public void deleteTextures() => textures.Clear();
		public void releaseModel() => parameters.Clear();
		public void setMatrix(Matrix4x4 m) => matrix = m;
		public void update() { }
		public void draw() { }
	}

	public class AMotion
	{
		internal int fadeInMSec;
		public void setFadeIn(int fadeInMsec) => fadeInMSec = fadeInMsec;
	}

	public class Live2DMotion : AMotion
	{
		internal float fps = 30;
		internal readonly Dictionary<string, float[]> curves = new Dictionary<string, float[]>();
		internal long durationMSec;

		public static Live2DMotion loadMotion(byte[] buf)
		{
			Live2DMotion m = new Live2DMotion();
			int frames = 0;
			foreach (string raw in Encoding.UTF8.GetString(buf).Split('\n'))
			{
				string line = raw.Trim();
				int eq = line.IndexOf('=');
				if (eq <= 0 || line[0] == '#') continue;
				string key = line.Substring(0, eq), value = line.Substring(eq + 1);
				if (key == "$fps") float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out m.fps);
				else if (key[0] != '$')
				{
					float[] v = Array.ConvertAll(value.Split(','), s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0f);
					m.curves[key] = v;
					frames = Math.Max(frames, v.Length);
				}
			}
			if (m.fps <= 0) m.fps = 30;
			m.durationMSec = (long)(frames * 1000 / m.fps);
			return m;
		}
	}

	public class MotionQueueManager
	{
		Live2DMotion motion;
		long startMSec;

		/// <summary>
		/// Only this one motion is kept, replacing any other at once, and autoDelete is ignored;
		/// the SDK's manager keeps a queue of motions and fades earlier ones out.
		/// </summary>
		public void startMotion(AMotion motion, bool autoDelete)
		{
			this.motion = motion as Live2DMotion;
			startMSec = UtSystem.getUserTimeMSec();
		}

		public bool isFinished() => motion == null || UtSystem.getUserTimeMSec() - startMSec >= motion.durationMSec;

		public void updateParam(ALive2DModel model)
		{
			if (isFinished()) return;
			long t = UtSystem.getUserTimeMSec() - startMSec;
			float weight = motion.fadeInMSec > 0 ? Math.Min(1f, (float)t / motion.fadeInMSec) : 1f;
			int frame = (int)(t * motion.fps / 1000);
			foreach (KeyValuePair<string, float[]> c in motion.curves)
			{
				float v = c.Value[Math.Min(frame, c.Value.Length - 1)];
				model.parameters.TryGetValue(c.Key, out float old);
				model.parameters[c.Key] = old + (v - old) * weight;
			}
		}
	}
}
