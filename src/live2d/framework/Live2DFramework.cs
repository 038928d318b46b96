/*
 * Keeps one shared IPlatformManager in a static field, set and read through static methods;
 * reading before any set returns null.
 */
using UnityEngine;

namespace live2d.framework
{
	public class Live2DFramework{

		public Live2DFramework(){
			
		
		}
		
		
		
		private static IPlatformManager platformManager ;
		public static IPlatformManager getPlatformManager() {

			return platformManager;

		}
		
		
		public static void setPlatformManager(IPlatformManager platformManager){

			Live2DFramework.platformManager = platformManager;

		}
		
	}
}
