// Stand-in for the share plug-in: there is no share sheet here, so it prints what it would share.
using System;

namespace SocialConnector {
	public class SocialConnector {
		public static void Share(string text, string url, string textureUrl) {
			Console.WriteLine("share \"" + text + "\" " + url + " " + textureUrl);
		}
	}
}
