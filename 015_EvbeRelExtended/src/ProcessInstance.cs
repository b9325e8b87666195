/*
 * Holds one object in a static property that any code can set or read.
 */
using System;

namespace EvbeRel.Extended {
	public static class ProcessInstance {
		public static Object Process { get; set; }
	}
}
