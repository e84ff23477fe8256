/*
 * A thumbnail image, read through a stream or as a byte array, with a validity check.
 */
using System;
using System.IO;

using PELRIMEX.Requirements;

namespace PELRIMEX.Core.Entities
{
	public interface IThumbnail : R0002, R0003
	{
        Stream GetNewImageStreamInstance();

        Boolean IsValid();

        Byte[] AsArray();
	}
}
