using System;
using System.Text;

/// <summary>
/// 转换各类字符串相关类
/// </summary>
public class StringConverter
{
	/// <summary> 
	/// 将std::wstring转换为.net支持的string
	/// </summary>
	public static unsafe string ToCSharpString(std.aw* src)
	{
		// Starts by assuming the characters sit inline in the object, which holds for short
		// strings.
		char* res = (char*)src;
		// The word at byte offset 20 is read as the capacity, and 8 or more means the first
		// pointer-sized slot points to a heap buffer.
		if (*(uint*)((byte*)src + 20) >= 8)
		{
			// 容量8个字符以上,字符串存放在堆缓冲区
			res = *(char**)src;
		}
		// Reads up to the first NUL character, so an embedded NUL cuts the result short.
		return new string(res);
	}

	/// <summary> 
	/// 将std::string转换为.net支持的string
	/// </summary>
	public static unsafe string ToCSharpString(std.av* src, uint codePage)
	{
        // The word at byte offset 16 is read as the length in bytes, not counting a terminator.
        uint length = *(uint*)((byte*)src + 16);
		// 如果字符串长度为0直接返回
		if (length == 0)
		{
			return "";
		}
		byte[] buffer = new byte[length];
		// 读取字符串值
		sbyte* readbase;
		for(uint idx = 0;idx < length; ++idx)
		{
			readbase = (sbyte*)src;
			// For narrow strings the heap threshold is 16 bytes, against 8 characters for the wide
			// version.
			if (*(uint*)((byte*)src + 20) >= 16)
			{
				// 容量16字节以上,字符串存放在堆缓冲区
				readbase = *(sbyte**)src;
			}
			buffer[idx] = (byte)readbase[idx];
		}
		// 将字符串值按照确定的编码格式编码，返回string
		switch(codePage)
		{
		case 0:     // CP_ACP
			// Code page 0 is decoded with the system ANSI code page.
			return Encoding.Default.GetString(buffer);
		case 65000: // CP_UTF7
			return Encoding.UTF7.GetString(buffer);
		case 65001: // CP_UTF8
			return Encoding.UTF8.GetString(buffer);
		default:
			// Any code page other than 0, 65000 or 65001 throws.
			throw new Exception("Undefined Code Page");
		}
	}
}
