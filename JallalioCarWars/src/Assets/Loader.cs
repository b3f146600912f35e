using System;
using System.Collections.Generic;
using System.IO;
using SixLabors.Fonts;

namespace Jallalio.CarWars.Assets
{
	public static class Loader
	{
		public static class FontName
		{
			public const string HackMonoRegular		= "HackNerdFontMono-Regular.ttf";
			public const string HackRegular			= "HackNerdFont-Regular.ttf";
			public const string OverpassRegular		= "overpass-regular.ttf";
			public const string OverpassMonoRegular	= "overpass-mono-regular.ttf";
			public const string OverpassMonoBold	= "overpass-mono-bold.ttf";
		}

		internal static FontCollection FontCollection {get;}
		/// <summary>
		/// Fonts are registered once, in the static constructor. A missing resource throws here and
		/// fails the first use of Loader.
		/// </summary>
		static Loader()
		{
			var collection = new FontCollection();
			LoadedFontFamilies = new Dictionary<string, FontFamily>
			{
				 { FontName.HackMonoRegular, collection.Add(LoadFont(FontName.HackMonoRegular), out var description) }
				,{ FontName.HackRegular, collection.Add(LoadFont(FontName.HackRegular), out description) }
				,{ FontName.OverpassRegular, collection.Add(LoadFont(FontName.OverpassRegular), out description) }
				,{ FontName.OverpassMonoRegular, collection.Add(LoadFont(FontName.OverpassMonoRegular), out description) }
				,{ FontName.OverpassMonoBold, collection.Add(LoadFont(FontName.OverpassMonoBold), out description) }
			};
			FontCollection = collection;
		}

		/// <exception cref="ArgumentException">If the asset is not found.</exception>
		public static Stream LoadAsset(string name)
		{
			// Resource names are built from the namespace, for example
			// "Jallalio.CarWars.Assets.Fonts.overpass-regular.ttf".
			return typeof(Loader).Assembly.GetManifestResourceStream(typeof(Loader).Namespace+'.'+name)
				?? throw new ArgumentException(name+" is not an embedded resource in Assets. (Check name and properties of file in project.)", nameof(name));
		}

		/// <summary>
		/// Font files live in the Fonts subfolder of the embedded assets. The font is read into memory,
		/// so the resource stream is released at once.
		/// </summary>
		public static Stream LoadFont(string name) => new MemoryStream(LoadFontBytes(name));

		public static byte[] LoadBytes(string name)
		{
			using var asset = LoadAsset(name);
			// The buffer is sized from the stream length, so this needs a seekable resource
			// stream.
			var result = new byte[asset.Length];
			asset.Read(result, 0, result.Length);
			return result;
		}

		public static string LoadString(string name)
		{
			using var asset = LoadAsset(name);
			// The reader disposes the asset stream as well. StreamReader detects the text encoding
			// from a byte order mark and otherwise reads UTF-8.
			using var reader = new StreamReader(asset);
			return reader.ReadToEnd();
		}

		public static byte[] LoadFontBytes(string name) => LoadBytes("Fonts."+name);

		private static IReadOnlyDictionary<string, FontFamily> LoadedFontFamilies {get;}

		/// <exception cref="KeyNotFoundException">If the font family name is not found.</exception>
		public static Font GetFont(string familyName, float size, FontStyle style = FontStyle.Regular)
		{
			// Only the five FontName constants are valid keys; any other name throws.
			return LoadedFontFamilies[familyName].CreateFont(size, style);
		}
	}
}
