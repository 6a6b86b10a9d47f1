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

	public enum PerformanceFunctionality
	{
		EVERYPLAY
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

		/// <summary>
		/// Every functionality sees the device in its one class.
		/// </summary>
		public bool ClassSlowerEqual(PerformanceFunctionality functionality, DevicePerformanceClass deviceClass) {
			return ClassSlowerEqual(deviceClass);
		}

		/// <summary>
		/// This version keeps no list of devices on which a functionality is turned off.
		/// </summary>
		public bool IsFunctionalityDisabledOnDevice(PerformanceFunctionality functionality) {
			return false;
		}

		public void SetShaders() {
			Shader.globalMaximumLOD = DeviceClass <= DevicePerformanceClass.Medium_Slow ? 200 : 600;
		}
	}
}
