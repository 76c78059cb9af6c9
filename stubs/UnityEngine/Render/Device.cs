// Engine stand-in: device facts (SystemInfo), the Java bridge (AndroidJavaObject over C# stand-ins) and Animator.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	// Host-set device facts; defaults describe a middle device.
	public static class SystemInfo
	{
		public static int processorCount { get; set; }
		public static int systemMemorySize { get; set; }
		public static int graphicsMemorySize { get; set; }
		public static bool supportsImageEffects { get; set; }
		public static bool supportsRenderTextures { get; set; }

		static SystemInfo() { ResetState(); }

		/// <summary>
		/// The format is ignored here: every format counts as supported exactly when render
		/// textures are, whereas Unity checks each format.
		/// </summary>
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return supportsRenderTextures; }

		internal static void ResetState()
		{
			processorCount = 4;
			systemMemorySize = 2048;
			graphicsMemorySize = 512;
			supportsImageEffects = true;
			supportsRenderTextures = true;
		}
	}

	public class Animator : Behaviour
	{
	}

	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	// The Java class is the loaded C# type whose full name equals the class name; calls go to its methods by reflection.
	public class AndroidJavaObject
	{
		object target;

		public AndroidJavaObject(string className, params object[] args)
		{
			Type t = Type.GetType(className) ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(x => x != null);
			if (t == null)
				throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
			target = Activator.CreateInstance(t, args);
		}

		public void Call(string methodName, params object[] args) { Invoke(methodName, args); }

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			object r = Invoke(methodName, args);
			if (r == null || r is ReturnType)
				return (ReturnType)r;
			return (ReturnType)Convert.ChangeType(r, typeof(ReturnType));
		}

		object Invoke(string methodName, object[] args)
		{
			args = args ?? new object[0];
			MethodInfo m = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
			if (m == null)
				throw new AndroidJavaException("java.lang.NoSuchMethodError: no non-static method \"" + methodName + "\"");
			ParameterInfo[] ps = m.GetParameters();
			object[] a = new object[args.Length];
			for (int i = 0; i < a.Length; i++)
				a[i] = args[i] == null || ps[i].ParameterType.IsInstanceOfType(args[i]) ? args[i] : Convert.ChangeType(args[i], ps[i].ParameterType);
			try
			{
				return m.Invoke(target, a);
			}
			catch (TargetInvocationException e)
			{
				// The called method's own exception surfaces unchanged here; Unity reports a
				// Java-side exception as an AndroidJavaException.
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}
	}
}
