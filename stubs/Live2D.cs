// Stand-in for the Live2D Cubism SDK for Unity (live2d) and its framework classes
// (live2d.framework). The model keeps its parameters and part opacities by id; the moc itself
// cannot be read here, so the canvas size is a constant, and draw only counts. Motions are read
// from .mtn text and played on the user clock; JSON is parsed with Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace live2d
{
	public static class Live2D
	{
		public static void init()
		{
		}
	}

	public static class UtSystem
	{
		static long userTime;

		public static void setUserTimeMSec(long t)
		{
			userTime = t;
		}

		public static long getUserTimeMSec()
		{
			return userTime;
		}
	}

	public abstract class ALive2DModel
	{
		Dictionary<string, float> parameters = new Dictionary<string, float>();
		Dictionary<string, float> parts = new Dictionary<string, float>();

		public float getParamFloat(string id)
		{
			float v;
			return parameters.TryGetValue(id, out v) ? v : 0f;
		}

		public void setParamFloat(string id, float value)
		{
			parameters[id] = value;
		}

		public float getPartsOpacity(string id)
		{
			float v;
			return parts.TryGetValue(id, out v) ? v : 1f;
		}

		public void setPartsOpacity(string id, float opacity)
		{
			parts[id] = opacity;
		}
	}

	public class Live2DModelUnity : ALive2DModel
	{
		/// <summary>The canvas size that a moc would give; the moc cannot be read here.</summary>
		public const float CanvasSize = 1280f;

		public Dictionary<int, Texture2D> textures = new Dictionary<int, Texture2D>();
		public Matrix4x4 matrix;
		public int drawCount;

		public static Live2DModelUnity loadModel(byte[] buf)
		{
			return new Live2DModelUnity();
		}

		public float getCanvasWidth() { return CanvasSize; }
		public float getCanvasHeight() { return CanvasSize; }

		public void setTexture(int no, Texture2D texture)
		{
			textures[no] = texture;
		}

		public void setMatrix(Matrix4x4 m)
		{
			matrix = m;
		}

		public void update()
		{
		}

		public void draw()
		{
			drawCount++;
		}
	}

	/// <summary>A motion from .mtn text: "$fps=N" and one "PARAM_ID=v0,v1,..." line a parameter.</summary>
	public class Live2DMotion
	{
		float fps = 30f;
		Dictionary<string, float[]> curves = new Dictionary<string, float[]>();
		int fadeIn, fadeOut;
		internal bool loop;

		public static Live2DMotion loadMotion(byte[] buf)
		{
			Live2DMotion motion = new Live2DMotion();
			foreach (string line in System.Text.Encoding.UTF8.GetString(buf).Split('\n').Select(l => l.Trim()))
			{
				int eq = line.IndexOf('=');
				if (line.StartsWith("#") || eq < 0)
				{
					continue;
				}
				string key = line.Substring(0, eq);
				float[] values = line.Substring(eq + 1).Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
				if (key == "$fps")
				{
					motion.fps = values[0];
				}
				else if (!key.StartsWith("$"))
				{
					motion.curves[key] = values;
				}
			}
			return motion;
		}

		public void setFadeIn(int ms) { fadeIn = ms; }
		public void setFadeOut(int ms) { fadeOut = ms; }
		public void setLoop(bool loop) { this.loop = loop; }

		internal long duration
		{
			get { return curves.Count == 0 ? 0 : (long)(curves.Values.Max(c => c.Length) * 1000 / fps); }
		}

		/// <summary>Sets each parameter to its value at t ms, weighted by the fades.</summary>
		internal void updateParam(ALive2DModel model, long t)
		{
			if (loop && duration > 0)
			{
				t %= duration;
			}
			float weight = fadeIn > 0 ? Math.Min(1f, (float)t / fadeIn) : 1f;
			if (!loop && fadeOut > 0)
			{
				weight = Math.Min(weight, Math.Max(0f, (float)(duration - t) / fadeOut));
			}
			foreach (KeyValuePair<string, float[]> curve in curves)
			{
				float v = curve.Value[Math.Min(curve.Value.Length - 1, (int)(t * fps / 1000))];
				float old = model.getParamFloat(curve.Key);
				model.setParamFloat(curve.Key, old + (v - old) * weight);
			}
		}
	}

	/// <summary>Plays one motion on the user clock; it is finished once its time has passed.</summary>
	public class MotionQueueManager
	{
		Live2DMotion motion;
		long start;

		public int startMotion(Live2DMotion motion, bool autoDelete)
		{
			this.motion = motion;
			start = UtSystem.getUserTimeMSec();
			return 0;
		}

		public bool isFinished()
		{
			return motion == null || (!motion.loop && UtSystem.getUserTimeMSec() - start > motion.duration);
		}

		public void updateParam(ALive2DModel model)
		{
			if (!isFinished())
			{
				motion.updateParam(model, UtSystem.getUserTimeMSec() - start);
			}
		}
	}

	public class Json
	{
		public static Value parseFromString(string text)
		{
			return new Value(JToken.Parse(text));
		}
	}

	public class Value
	{
		JToken token;

		public Value(JToken token)
		{
			this.token = token;
		}

		public Value get(string key) { return new Value(token[key]); }
		public Value get(int index) { return new Value(token[index]); }

		public string toString()
		{
			return token.Type == JTokenType.String ? (string)token : token.ToString(Newtonsoft.Json.Formatting.None);
		}

		public List<Value> getVector(List<Value> defaultValue)
		{
			return token is JArray ? token.Select(t => new Value(t)).ToList() : defaultValue;
		}

		public Dictionary<string, Value> getMap(Dictionary<string, Value> defaultValue)
		{
			return token is JObject ? ((JObject)token).Properties().ToDictionary(p => p.Name, p => new Value(p.Value)) : defaultValue;
		}
	}
}

namespace live2d.framework
{
	public class L2DMotionManager : MotionQueueManager
	{
	}

	public class L2DTargetPoint
	{
	}

	/// <summary>Closes and opens both eyes every few seconds on the user clock.</summary>
	public class L2DEyeBlink
	{
		const long Interval = 3000, Closing = 100, Closed = 50, Opening = 150;

		public void updateParam(ALive2DModel model)
		{
			long t = UtSystem.getUserTimeMSec() % (Interval + Closing + Closed + Opening);
			float open = t < Interval ? 1f
				: t < Interval + Closing ? 1f - (float)(t - Interval) / Closing
				: t < Interval + Closing + Closed ? 0f
				: (float)(t - Interval - Closing - Closed) / Opening;
			model.setParamFloat("PARAM_EYE_L_OPEN", open);
			model.setParamFloat("PARAM_EYE_R_OPEN", open);
		}
	}

	/// <summary>"parts_visible" groups: in each, the part whose VISIBLE: parameter is set, else the first, is opaque.</summary>
	public class L2DPose
	{
		List<List<string>> groups;

		public static L2DPose load(char[] buf)
		{
			JObject json = JObject.Parse(new string(buf));
			return new L2DPose { groups = json["parts_visible"].Select(g => g["group"].Select(p => (string)p["id"]).ToList()).ToList() };
		}

		public void updateParam(ALive2DModel model)
		{
			foreach (List<string> group in groups)
			{
				string shown = group.FirstOrDefault(id => model.getParamFloat("VISIBLE:" + id) >= 0.5f) ?? group[0];
				foreach (string id in group)
				{
					model.setPartsOpacity(id, id == shown ? 1f : 0f);
				}
			}
		}
	}

	/// <summary>"physics_hair": each target parameter follows the weighted, scaled sum of its sources.</summary>
	public class L2DPhysics
	{
		JArray hairs;

		public static L2DPhysics load(char[] buf)
		{
			return new L2DPhysics { hairs = (JArray)JObject.Parse(new string(buf))["physics_hair"] };
		}

		public void updateParam(ALive2DModel model)
		{
			foreach (JToken hair in hairs)
			{
				float input = hair["src"].Sum(s => model.getParamFloat((string)s["id"]) * (float)s["scale"] * (float)s["weight"]);
				foreach (JToken target in hair["targets"])
				{
					model.setParamFloat((string)target["id"], input * (float)target["scale"] * (float)target["weight"]);
				}
			}
		}
	}
}
