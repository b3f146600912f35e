namespace Jallalio;

public static class FileUtility
{
	/// <summary>
	///     Creates a temporary file, with optional extension and/or prefix.
	///     Delegates creating the temporary file name to <see cref="Path" />`.GetTempFileName()`.
	/// </summary>
	/// <param name="extension">Optional file extension. Automatically includes a dot prefix.</param>
	/// <param name="prefix">Optional file name prefix. Invalid characters are replaced with underscores.</param>
	public static string CreateTempFile(string? @extension = null, string? prefix = null)
	{
		// Create a temporary file.
		var target = Path.GetTempFileName();
		// temp stays null unless a rename is wanted, so the file is only moved when its name
		// actually changes.
		string? temp = null;

		// Change its extension if needed.
		if (@extension != null)
			temp = Path.ChangeExtension(temp ?? target, @extension);

		// Prefix its file name if needed.
		if (prefix != null)
		{
			foreach (var c in Path.GetInvalidFileNameChars())
				prefix = prefix.Replace(c, '_');
			// The prefix is inserted before the file name inside the full path.
			var path = Path.GetFileName(temp ?? target).X(o => (temp ?? target).Replace(o, prefix + o));
			// The prefixed path is used only while its length stays under 256 characters.
			if (path.Length < 256)
				temp = path;
		}

		// Rename the file (if possible).
		if (temp != null && temp != target)
			try
			{
				// If the move fails, the original temp file is returned under its original name.
				File.Move(target, temp);
				target = temp;
			}
			catch (Exception)
			{
				/* Leave it with with the original name */
			}

		return target;
	}

	public static byte[] ReadAllBytes(string path)
	{
		byte[] buffer;
		// FileShare.ReadWrite lets the file be read while other handles still have it open for
		// writing.
		using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
		{
			var length = stream.Length;
			if (length > int.MaxValue)
				throw new IOException("File size is too big to read with this method.");
			var count = (int)length;
			buffer = new byte[count];
			var offset = 0;
			// Read may return fewer bytes than asked, so it loops until the buffer is full.
			while (count > 0)
			{
				var read = stream.Read(buffer, offset, count);
				if (read == 0)
					throw new InvalidOperationException("End of file reached before expected.");
				offset += read;
				count -= read;
			}
		}

		return buffer;
	}
}
