using UnityEngine;

namespace Performance
{
	public enum DevicePerformanceClass
	{
		Slow,
		Medium_Slow,
		Medium_Fast,
		Fast
	}

	/// <summary>
	/// Classes the device by its memory and sets the shader level to match.
	/// </summary>
	public class DevicePerformance
	{
		private static DevicePerformance instance;

		public static DevicePerformance Instance {
			get { return instance ?? (instance = new DevicePerformance()); }
		}

		public DevicePerformanceClass DeviceClass {
			get {
				int memory = SystemInfo.systemMemorySize;
				return memory < 512 ? DevicePerformanceClass.Slow : memory < 1024 ? DevicePerformanceClass.Medium_Slow
					: memory < 2048 ? DevicePerformanceClass.Medium_Fast : DevicePerformanceClass.Fast;
			}
		}

		/// <summary>
		/// Whether the device is of the given class or a slower one.
		/// </summary>
		public bool ClassSlowerEqual(DevicePerformanceClass performanceClass) {
			return DeviceClass <= performanceClass;
		}

		public void SetShaders() {
			Shader.globalMaximumLOD = DeviceClass <= DevicePerformanceClass.Medium_Slow ? 200 : 600;
		}
	}
}
