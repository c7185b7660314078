/*
 * Turns typed values into a flat byte payload for network messages and reads them back. GetBytes
 * sums each value's width from GetSize, allocates exactly that many bytes and writes the values in
 * order with SetValue; the Receive overloads read them back with GetValue from offset 1, since
 * byte 0 holds the message type. Numbers go through BitConverter in the machine's byte order, and
 * strings and collections lead with an int32 count. No type tags are written, so a reader must
 * request the same types in the same order the sender wrote them, and GetSize, SetValue and
 * GetValue must agree on each type's width.
 */
using System;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

namespace DorbeTix {

	public partial class DataByteConverterScript {



		/// <summary>
		/// Predicts how many bytes SetValue will write for a value. Arrays and lists cost a 4-byte
		/// count plus each element's own size, so int[]{1,2} is 4+4+4 = 12. A string costs a 4-byte
		/// length plus 2 bytes per UTF-16 code unit, so "ab" is 4+2*2 = 8. Structs add up their
		/// fields: Vector3 is 3*4, Color and Quaternion 4*4, Vector3d 3*8.
		/// </summary>
		public static int GetSize(object _o) {
			// Checked first so collections sum their elements recursively; an empty collection
			// still costs its 4-byte count.
			if (_o.GetType().IsArray || _o is System.Collections.IList) {
				int _len = 4;
				foreach (var obj in (System.Collections.IEnumerable)_o) {
					_len += GetSize(obj);
				}
				return _len;
			}
			if (_o is Vector3) {
				return 12;
			}
			if (_o is Vector3d) {
				return 24;
			}
			if (_o is Vector2) {
				return 8;
			}
			if (_o is float) {
				return 4;
			}
			if (_o is int) {
				return 4;
			}
			if (_o is bool) {
				return 1;
			}
			if (_o is double) {
				return 8;
			}
			// msgType and kickType are written as a single byte each.
			if (_o is msgType) {
				return 1;
			}
			if (_o is CSteamID) {
				return 8;
			}
			if (_o is ulong) {
				return 8;
			}
			// Length is in chars, each stored as two bytes, plus the int32 length prefix.
			if (_o is string) {
				return 4 + 2 * (_o as string).Length;
			}
			if (_o is char) {
				return 2;
			}
			if (_o is byte) {
				return 1;
			}
			if (_o is uint) {
				return 4;
			}
			if (_o is long) {
				return 8;
			}
			if (_o is short) {
				return 2;
			}
			if (_o is ushort) {
				return 2;
			}
			if (_o is Color) {
				return 16;
			}
			if (_o is Quaternion) {
				return 16;
			}
			if (_o is Vector3Int) {
				return 12;
			}
			if (_o is Vector2Int) {
				return 8;
			}
			if (_o is kickType) {
				return 1;
			}
			// An unsupported type counts as 0 bytes, matching SetValue, which writes nothing for
			// it after logging.
			networkingScript.DebugLog("Size Unknown Variable Type");
			return 0;
		}


		/// <summary>
		/// Reads an int32 count at currentSize and advances past it, then rejects a count that is
		/// negative or could not fit in the bytes left, given the smallest width one element can
		/// take. Example: a 20-byte buffer with the count at offset 5 leaves 11 bytes after it;
		/// with _minElementSize 2 the limit is 11/2 = 5, so a count of 6 throws
		/// ArgumentOutOfRangeException before anything is allocated.
		/// </summary>
		private static int ReadLength(byte[] _bytes, ref int currentSize, int _minElementSize) {
			int _len = BitConverter.ToInt32(_bytes, currentSize);
			currentSize += 4;
			if (_len < 0 || _len > (_bytes.Length - currentSize) / _minElementSize) {
				throw new ArgumentOutOfRangeException(nameof(_bytes), "Length " + _len + " exceeds the remaining message data.");
			}
			return _len;
		}


		/// <summary>
		/// Reads one value of type T starting at currentSize and advances currentSize past exactly
		/// the bytes it used, so consecutive calls walk through the payload. Arrays and generic
		/// types are handled first, then each fixed-width type. A type not listed logs and yields
		/// default without consuming bytes, and reading past the buffer's end lets the BitConverter
		/// or index call throw.
		/// </summary>
		public static void GetValue<T>(byte[] _bytes, out T _obj, ref int currentSize) {
			if (typeof(T).IsArray) {
				// The count is checked with a minimum of 1 byte per element, since bool and byte
				// elements take only one.
				int _arrLen = ReadLength(_bytes, ref currentSize, 1);
				Type arrType = typeof(T).GetElementType();
				Array arr = Array.CreateInstance(arrType, _arrLen);
				// The element type is known only at run time, so a boxed default instance of it
				// drives the is-tests below. For a reference type this is null, which is why
				// string is matched by comparing arrType instead.
				object item1 = arrType.IsValueType ? Activator.CreateInstance(arrType) : null;
				for (int i = 0; i < _arrLen; i++)
				{
					if (item1 is Vector3) {
						Vector3 v;
						GetValue<Vector3>(_bytes, out v, ref currentSize);
						arr.SetValue(v, i);
					} else if (item1 is Vector3d) {
						Vector3d v;
						GetValue<Vector3d>(_bytes, out v, ref currentSize);
						arr.SetValue(v, i);
					} else if (item1 is Vector2) {
						Vector2 v;
						GetValue<Vector2>(_bytes, out v, ref currentSize);
						arr.SetValue(v, i);
					} else if (item1 is float) {
						float v;
						GetValue<float>(_bytes, out v, ref currentSize);
						arr.SetValue(v, i);
					} else if (item1 is int) {
						int v;
						GetValue<int>(_bytes, out v, ref currentSize);
						arr.SetValue(v, i);
					} else if (item1 is bool) {
						bool v;
						GetValue<bool>(_bytes, out v, ref currentSize);
						arr.SetValue(v, i);
					} else if (item1 is double) {
						double v;
						GetValue<double>(_bytes, out v, ref currentSize);
						arr.SetValue(v, i);
					} else if (item1 is msgType) {
						msgType v;
						GetValue<msgType>(_bytes, out v, ref currentSize);
						arr.SetValue(v, i);
					} else if (item1 is CSteamID) {
						CSteamID v;
						GetValue<CSteamID>(_bytes, out v, ref currentSize);
						arr.SetValue(v, i);
					} else if (item1 is ulong) {
						ulong v;
						GetValue<ulong>(_bytes, out v, ref currentSize);
						arr.SetValue(v, i);
					} else if (arrType == typeof(string)) {
						string v;
						GetValue<string>(_bytes, out v, ref currentSize);
						arr.SetValue(v, i);
					} else if (item1 is char) {
						char v;
						GetValue<char>(_bytes, out v, ref currentSize);
						arr.SetValue(v, i);
					} else if (item1 is byte) {
						byte v;
						GetValue<byte>(_bytes, out v, ref currentSize);
						arr.SetValue(v, i);
					} else if (item1 is uint) {
						uint v;
						GetValue<uint>(_bytes, out v, ref currentSize);
						arr.SetValue(v, i);
					} else if (item1 is long) {
						long v;
						GetValue<long>(_bytes, out v, ref currentSize);
						arr.SetValue(v, i);
					} else if (item1 is short) {
						short v;
						GetValue<short>(_bytes, out v, ref currentSize);
						arr.SetValue(v, i);
					} else if (item1 is ushort) {
						ushort v;
						GetValue<ushort>(_bytes, out v, ref currentSize);
						arr.SetValue(v, i);
					} else if (item1 is Color) {
						Color v;
						GetValue<Color>(_bytes, out v, ref currentSize);
						arr.SetValue(v, i);
					} else if (item1 is Quaternion) {
						Quaternion v;
						GetValue<Quaternion>(_bytes, out v, ref currentSize);
						arr.SetValue(v, i);
					} else if (item1 is Vector3Int) {
						Vector3Int v;
						GetValue<Vector3Int>(_bytes, out v, ref currentSize);
						arr.SetValue(v, i);
					} else if (item1 is Vector2Int) {
						Vector2Int v;
						GetValue<Vector2Int>(_bytes, out v, ref currentSize);
						arr.SetValue(v, i);
					}
					else if (item1 is kickType) {
						kickType v;
						GetValue<kickType>(_bytes, out v, ref currentSize);
						arr.SetValue(v, i);
					}
					else {
						networkingScript.DebugLog("Cast Error Array");
					}
				}
				// The cast goes through object because Array does not convert directly to an
				// unconstrained T.
				_obj = (T)(object)arr;
			} else if (typeof(T).IsGenericType) {
				int _valLen = ReadLength(_bytes, ref currentSize, 1);
				Type _type = typeof(T).GetGenericArguments()[0];
				if (_type == typeof(Vector3)) {
					List<Vector3> _value = new List<Vector3>();
					for (int i=0; i < _valLen; i++) {
						Vector3 val;
						GetValue(_bytes, out val, ref currentSize);
						_value.Add(val);
					}
					_obj = (T)(object)_value;
				}
				else if (_type == typeof(Vector3d)) {
					List<Vector3d> _value = new List<Vector3d>();
					for (int i=0; i < _valLen; i++) {
						Vector3d val;
						GetValue(_bytes, out val, ref currentSize);
						_value.Add(val);
					}
					_obj = (T)(object)_value;
				}
				else if (_type == typeof(Vector2)) {
					List<Vector2> _value = new List<Vector2>();
					for (int i=0; i < _valLen; i++) {
						Vector2 val;
						GetValue(_bytes, out val, ref currentSize);
						_value.Add(val);
					}
					_obj = (T)(object)_value;
				}
				else if (_type == typeof(float)) {
					List<float> _value = new List<float>();
					for (int i=0; i < _valLen; i++) {
						float val;
						GetValue(_bytes, out val, ref currentSize);
						_value.Add(val);
					}
					_obj = (T)(object)_value;
				}
				else if (_type == typeof(int)) {
					List<int> _value = new List<int>();
					for (int i=0; i < _valLen; i++) {
						int val;
						GetValue(_bytes, out val, ref currentSize);
						_value.Add(val);
					}
					_obj = (T)(object)_value;
				}
				else if (_type == typeof(bool)) {
					List<bool> _value = new List<bool>();
					for (int i=0; i < _valLen; i++) {
						bool val;
						GetValue(_bytes, out val, ref currentSize);
						_value.Add(val);
					}
					_obj = (T)(object)_value;
				}
				else if (_type == typeof(double)) {
					List<double> _value = new List<double>();
					for (int i=0; i < _valLen; i++) {
						double val;
						GetValue(_bytes, out val, ref currentSize);
						_value.Add(val);
					}
					_obj = (T)(object)_value;
				}
				else if (_type == typeof(msgType)) {
					List<msgType> _value = new List<msgType>();
					for (int i=0; i < _valLen; i++) {
						msgType val;
						GetValue(_bytes, out val, ref currentSize);
						_value.Add(val);
					}
					_obj = (T)(object)_value;
				}
				else if (_type == typeof(CSteamID)) {
					List<CSteamID> _value = new List<CSteamID>();
					for (int i=0; i < _valLen; i++) {
						CSteamID val;
						GetValue(_bytes, out val, ref currentSize);
						_value.Add(val);
					}
					_obj = (T)(object)_value;
				}
				else if (_type == typeof(ulong)) {
					List<ulong> _value = new List<ulong>();
					for (int i=0; i < _valLen; i++) {
						ulong val;
						GetValue(_bytes, out val, ref currentSize);
						_value.Add(val);
					}
					_obj = (T)(object)_value;
				}
				else if (_type == typeof(string)) {
					List<string> _value = new List<string>();
					for (int i=0; i < _valLen; i++) {
						string val;
						GetValue(_bytes, out val, ref currentSize);
						_value.Add(val);
					}
					_obj = (T)(object)_value;
				}
				else if (_type == typeof(char)) {
					List<char> _value = new List<char>();
					for (int i=0; i < _valLen; i++) {
						char val;
						GetValue(_bytes, out val, ref currentSize);
						_value.Add(val);
					}
					_obj = (T)(object)_value;
				}
				else if (_type == typeof(byte)) {
					List<byte> _value = new List<byte>();
					for (int i=0; i < _valLen; i++) {
						byte val;
						GetValue(_bytes, out val, ref currentSize);
						_value.Add(val);
					}
					_obj = (T)(object)_value;
				}
				else if (_type == typeof(uint)) {
					List<uint> _value = new List<uint>();
					for (int i=0; i < _valLen; i++) {
						uint val;
						GetValue(_bytes, out val, ref currentSize);
						_value.Add(val);
					}
					_obj = (T)(object)_value;
				}
				else if (_type == typeof(long)) {
					List<long> _value = new List<long>();
					for (int i=0; i < _valLen; i++) {
						long val;
						GetValue(_bytes, out val, ref currentSize);
						_value.Add(val);
					}
					_obj = (T)(object)_value;
				}
				else if (_type == typeof(short)) {
					List<short> _value = new List<short>();
					for (int i=0; i < _valLen; i++) {
						short val;
						GetValue(_bytes, out val, ref currentSize);
						_value.Add(val);
					}
					_obj = (T)(object)_value;
				}
				else if (_type == typeof(ushort)) {
					List<ushort> _value = new List<ushort>();
					for (int i=0; i < _valLen; i++) {
						ushort val;
						GetValue(_bytes, out val, ref currentSize);
						_value.Add(val);
					}
					_obj = (T)(object)_value;
				}
				else if (_type == typeof(Color)) {
					List<Color> _value = new List<Color>();
					for (int i=0; i < _valLen; i++) {
						Color val;
						GetValue(_bytes, out val, ref currentSize);
						_value.Add(val);
					}
					_obj = (T)(object)_value;
				}
				else if (_type == typeof(Quaternion)) {
					List<Quaternion> _value = new List<Quaternion>();
					for (int i=0; i < _valLen; i++) {
						Quaternion val;
						GetValue(_bytes, out val, ref currentSize);
						_value.Add(val);
					}
					_obj = (T)(object)_value;
				}
				else if (_type == typeof(Vector3Int)) {
					List<Vector3Int> _value = new List<Vector3Int>();
					for (int i=0; i < _valLen; i++) {
						Vector3Int val;
						GetValue(_bytes, out val, ref currentSize);
						_value.Add(val);
					}
					_obj = (T)(object)_value;
				}
				else if (_type == typeof(Vector2Int)) {
					List<Vector2Int> _value = new List<Vector2Int>();
					for (int i=0; i < _valLen; i++) {
						Vector2Int val;
						GetValue(_bytes, out val, ref currentSize);
						_value.Add(val);
					}
					_obj = (T)(object)_value;
				}
				else if (_type == typeof(kickType)) {
					List<kickType> _value = new List<kickType>();
					for (int i=0; i < _valLen; i++) {
						kickType val;
						GetValue(_bytes, out val, ref currentSize);
						_value.Add(val);
					}
					_obj = (T)(object)_value;
				}
				else {
					// For an element type with no branch, currentSize is left just past the count
					// and the result is default.
					_obj = default;
					networkingScript.DebugLog("Cast Error List");
				}
			}
			else if (typeof(T) == typeof(Vector3)) {
				// Components are read in x, y, z order, 4 bytes each, matching the order SetValue
				// writes.
				float _x = BitConverter.ToSingle(_bytes, currentSize); currentSize += 4;
				float _y = BitConverter.ToSingle(_bytes, currentSize); currentSize += 4;
				float _z = BitConverter.ToSingle(_bytes, currentSize); currentSize += 4;
				_obj = (T)(object)new Vector3(_x, _y, _z);
			}
			else if (typeof(T) == typeof(Vector3d)) {
				double _x = BitConverter.ToDouble(_bytes, currentSize); currentSize += 8;
				double _y = BitConverter.ToDouble(_bytes, currentSize); currentSize += 8;
				double _z = BitConverter.ToDouble(_bytes, currentSize); currentSize += 8;
				_obj = (T)(object)new Vector3d(_x, _y, _z);
			}
			else if (typeof(T) == typeof(Vector2)) {
				float _x = BitConverter.ToSingle(_bytes, currentSize); currentSize += 4;
				float _y = BitConverter.ToSingle(_bytes, currentSize); currentSize += 4;
				_obj = (T)(object)new Vector2(_x, _y);
			}
			else if (typeof(T) == typeof(float)) {
				_obj = (T)(object)BitConverter.ToSingle(_bytes, currentSize); currentSize += 4;
			}
			else if (typeof(T) == typeof(int)) {
				_obj = (T)(object)BitConverter.ToInt32(_bytes, currentSize); currentSize += 4;
			}
			else if (typeof(T) == typeof(bool)) {
				// A bool takes one byte; BitConverter.ToBoolean reads any nonzero byte as true.
				_obj = (T)(object)BitConverter.ToBoolean(_bytes, currentSize); currentSize += 1;
			}
			else if (typeof(T) == typeof(double)) {
				_obj = (T)(object)BitConverter.ToDouble(_bytes, currentSize); currentSize += 8;
			}
			else if (typeof(T) == typeof(msgType)) {
				// One raw byte is read for the message type, mirroring SetValue's single-byte
				// write.
				_obj = (T)(object)_bytes[currentSize]; currentSize += 1;
			}
			else if (typeof(T) == typeof(CSteamID)) {
				// The 8-byte value becomes a CSteamID through its explicit ulong conversion.
				_obj = (T)(object)((CSteamID)BitConverter.ToUInt64(_bytes, currentSize)); currentSize += 8;
			}
			else if (typeof(T) == typeof(ulong)) {
				_obj = (T)(object)BitConverter.ToUInt64(_bytes, currentSize); currentSize += 8;
			}
			else if (typeof(T) == typeof(string)) {
				// Strings use a minimum of 2 bytes per element because each char is one two-byte
				// UTF-16 code unit.
				int _len = ReadLength(_bytes, ref currentSize, 2);
				char[] _s = new char[_len];
				// Copies 2*_len raw bytes into the char array. Example: a length of 2 read at
				// offset 5 copies bytes 9 to 12 and leaves currentSize at 13.
				Buffer.BlockCopy(_bytes, currentSize, _s, 0, 2 * _len);
				_obj = (T)(object)(new String(_s, 0, _len));
				currentSize += 2 * _len;
			} else if (typeof(T) == typeof(char)) {
				// A char is one UTF-16 code unit of 2 bytes.
				_obj = (T)(object)BitConverter.ToChar(_bytes, currentSize); currentSize += 2;
			} else if (typeof(T) == typeof(byte)) {
				_obj = (T)(object)_bytes[currentSize]; currentSize += 1;
			} else if (typeof(T) == typeof(uint)) {
				_obj = (T)(object)BitConverter.ToUInt32(_bytes, currentSize); currentSize += 4;
			} else if (typeof(T) == typeof(long)) {
				_obj = (T)(object)BitConverter.ToInt64(_bytes, currentSize); currentSize += 8;
			} else if (typeof(T) == typeof(short)) {
				_obj = (T)(object)BitConverter.ToInt16(_bytes, currentSize); currentSize += 2;
			} else if (typeof(T) == typeof(ushort)) {
				_obj = (T)(object)BitConverter.ToUInt16(_bytes, currentSize); currentSize += 2;
			} else if (typeof(T) == typeof(Color)) {
				// Color is read in r, g, b, a order and Quaternion below in x, y, z, w, each
				// component a 4-byte float, matching SetValue.
				float r = BitConverter.ToSingle(_bytes, currentSize); currentSize += 4;
				float g = BitConverter.ToSingle(_bytes, currentSize); currentSize += 4;
				float b = BitConverter.ToSingle(_bytes, currentSize); currentSize += 4;
				float a = BitConverter.ToSingle(_bytes, currentSize); currentSize += 4;
				_obj = (T)(object)new Color(r, g, b, a);
			} else if (typeof(T) == typeof(Quaternion)) {
				float x = BitConverter.ToSingle(_bytes, currentSize); currentSize += 4;
				float y = BitConverter.ToSingle(_bytes, currentSize); currentSize += 4;
				float z = BitConverter.ToSingle(_bytes, currentSize); currentSize += 4;
				float w = BitConverter.ToSingle(_bytes, currentSize); currentSize += 4;
				_obj = (T)(object)new Quaternion(x, y, z, w);
			} else if (typeof(T) == typeof(Vector3Int)) {
				int x = BitConverter.ToInt32(_bytes, currentSize); currentSize += 4;
				int y = BitConverter.ToInt32(_bytes, currentSize); currentSize += 4;
				int z = BitConverter.ToInt32(_bytes, currentSize); currentSize += 4;
				_obj = (T)(object)new Vector3Int(x, y, z);
			} else if (typeof(T) == typeof(Vector2Int)) {
				int x = BitConverter.ToInt32(_bytes, currentSize); currentSize += 4;
				int y = BitConverter.ToInt32(_bytes, currentSize); currentSize += 4;
				_obj = (T)(object)new Vector2Int(x, y);
			} else if (typeof(T) == typeof(kickType)) {
				// kickType, like msgType, occupies one byte.
				_obj = (T)(object)_bytes[currentSize]; currentSize += 1;
			} else {
				_obj = default;
				networkingScript.DebugLog("Receive Unknown Variable Type: " + typeof(T));
			}
		}


		/// <summary>
		/// Builds a payload in two passes: the first sums GetSize for every value to allocate the
		/// exact buffer, the second writes each value in argument order. Example:
		/// GetBytes(msgType.ping, 5, "ab") allocates 1+4+8 = 13 bytes, with the type at 0, the int
		/// at 1 to 4, the string count at 5 to 8 and its two chars at 9 to 12. If GetSize counted
		/// fewer bytes for a type than SetValue writes, the second pass would run past the buffer.
		/// </summary>
		public static byte[] GetBytes(params object[] _values) {
			int _len = 0;
			foreach (object _o in _values) {
				_len += GetSize(_o);
			}
			byte[] _bytes = new byte[_len];
			int _currentSize = 0;
			// The shared _currentSize carries the write offset from one value to the next.
			foreach (object _o in _values) {
				SetValue(_bytes, _o, ref _currentSize);
			}
			return _bytes;
		}


		/// <summary>
		/// Appends a byte array at currentSize and advances by its length; the multi-byte writes go
		/// through here so the offset stays in step.
		/// </summary>
		private static void SetBytes(byte[] _bytes, byte[] _value, ref int currentSize) {
			Buffer.BlockCopy(_value, 0, _bytes, currentSize, _value.Length);
			currentSize += _value.Length;
		}


		/// <summary>
		/// Writes one value at currentSize and advances it, mirroring GetValue's layout for each
		/// type. Collections write their Count as an int32 and then each element recursively, and
		/// strings write their length and then their raw UTF-16 code units. The buffer must already
		/// be large enough, which GetBytes ensures through GetSize.
		/// </summary>
		public static void SetValue(byte[] _bytes, object _o, ref int currentSize) {
			if (_o.GetType().IsArray || _o is System.Collections.IList) {
				// Arrays implement IList, so arrays and lists both get their element count from
				// the same cast.
				SetBytes(_bytes, BitConverter.GetBytes(((System.Collections.IList)_o).Count), ref currentSize);
				foreach (var obj in (System.Collections.IEnumerable)_o) {
					SetValue(_bytes, obj, ref currentSize);
				}
			} else if (_o is Vector3) {
				Vector3 v = (Vector3)_o;
				SetBytes(_bytes, BitConverter.GetBytes(v.x), ref currentSize);
				SetBytes(_bytes, BitConverter.GetBytes(v.y), ref currentSize);
				SetBytes(_bytes, BitConverter.GetBytes(v.z), ref currentSize);
			} else if (_o is Vector3d) {
				Vector3d v = (Vector3d)_o;
				SetBytes(_bytes, BitConverter.GetBytes(v.x), ref currentSize);
				SetBytes(_bytes, BitConverter.GetBytes(v.y), ref currentSize);
				SetBytes(_bytes, BitConverter.GetBytes(v.z), ref currentSize);
			} else if (_o is Vector2) {
				Vector2 v = (Vector2)_o;
				SetBytes(_bytes, BitConverter.GetBytes(v.x), ref currentSize);
				SetBytes(_bytes, BitConverter.GetBytes(v.y), ref currentSize);
			} else if (_o is float) {
				SetBytes(_bytes, BitConverter.GetBytes((float)_o), ref currentSize);
			} else if (_o is int) {
				SetBytes(_bytes, BitConverter.GetBytes((int)_o), ref currentSize);
			} else if (_o is bool) {
				SetBytes(_bytes, BitConverter.GetBytes((bool)_o), ref currentSize);
			} else if (_o is double) {
				SetBytes(_bytes, BitConverter.GetBytes((double)_o), ref currentSize);
			} else if (_o is msgType) {
				// The enum is cast to a single byte, the width GetSize counts and GetValue reads.
				_bytes[currentSize] = (byte)(msgType)_o; currentSize += 1;
			} else if (_o is CSteamID) {
				SetBytes(_bytes, BitConverter.GetBytes((ulong)(CSteamID)_o), ref currentSize);
			} else if (_o is ulong) {
				SetBytes(_bytes, BitConverter.GetBytes((ulong)_o), ref currentSize);
			} else if (_o is string) {
				string _s = (string)_o;
				SetBytes(_bytes, BitConverter.GetBytes(_s.Length), ref currentSize);
				// The chars are copied as raw two-byte units right after the length, with no
				// terminator.
				Buffer.BlockCopy(_s.ToCharArray(), 0, _bytes, currentSize, 2 * _s.Length);
				currentSize += 2 * _s.Length;
			} else if (_o is char) {
				SetBytes(_bytes, BitConverter.GetBytes((char)_o), ref currentSize);
			} else if (_o is byte) {
				_bytes[currentSize] = (byte)_o; currentSize += 1;
			} else if (_o is uint) {
				SetBytes(_bytes, BitConverter.GetBytes((uint)_o), ref currentSize);
			} else if (_o is long) {
				SetBytes(_bytes, BitConverter.GetBytes((long)_o), ref currentSize);
			} else if (_o is short) {
				SetBytes(_bytes, BitConverter.GetBytes((short)_o), ref currentSize);
			} else if (_o is ushort) {
				SetBytes(_bytes, BitConverter.GetBytes((ushort)_o), ref currentSize);
			} else if (_o is Color) {
				Color c = (Color)_o;
				SetBytes(_bytes, BitConverter.GetBytes(c.r), ref currentSize);
				SetBytes(_bytes, BitConverter.GetBytes(c.g), ref currentSize);
				SetBytes(_bytes, BitConverter.GetBytes(c.b), ref currentSize);
				SetBytes(_bytes, BitConverter.GetBytes(c.a), ref currentSize);
			} else if (_o is Quaternion) {
				Quaternion q = (Quaternion)_o;
				SetBytes(_bytes, BitConverter.GetBytes(q.x), ref currentSize);
				SetBytes(_bytes, BitConverter.GetBytes(q.y), ref currentSize);
				SetBytes(_bytes, BitConverter.GetBytes(q.z), ref currentSize);
				SetBytes(_bytes, BitConverter.GetBytes(q.w), ref currentSize);
			} else if (_o is Vector3Int) {
				Vector3Int v = (Vector3Int)_o;
				SetBytes(_bytes, BitConverter.GetBytes(v.x), ref currentSize);
				SetBytes(_bytes, BitConverter.GetBytes(v.y), ref currentSize);
				SetBytes(_bytes, BitConverter.GetBytes(v.z), ref currentSize);
			} else if (_o is Vector2Int) {
				Vector2Int v = (Vector2Int)_o;
				SetBytes(_bytes, BitConverter.GetBytes(v.x), ref currentSize);
				SetBytes(_bytes, BitConverter.GetBytes(v.y), ref currentSize);
			} else if (_o is kickType) {
				_bytes[currentSize] = (byte)(kickType)_o; currentSize += 1;
			} else {
				// Unsupported types write nothing, which keeps the offset in step with GetSize's 0
				// for them.
				networkingScript.DebugLog("Send Unknown Variable Type: " + _o.GetType());
			}
		}


		/// <summary>
		/// Offset where Receive starts reading; byte 0 is skipped because it holds the message type
		/// that networkingScript reads from _bytes[0].
		/// </summary>
		public static int CurrentSizeStart() {
			return 1;
		}


		/// <summary>
		/// Reads a payload's values in order into the out parameters, starting after the type byte;
		/// the overloads differ only in how many values they read. The type arguments must match
		/// what the sender passed to GetBytes after the type. Example: for the 13-byte payload from
		/// GetBytes(msgType.ping, 5, "ab"), Receive(bytes, out int a, out string b) gives a = 5 and
		/// b = "ab". Bytes left after the last value are ignored.
		/// </summary>
		public static void Receive<T00>(byte[] _bytes, out T00 _obj00) {
			int _currentSize = CurrentSizeStart();
			GetValue(_bytes, out _obj00, ref _currentSize);
		}
		/// <summary>
		/// Each GetValue call resumes where the previous one stopped, because they share
		/// _currentSize by reference.
		/// </summary>
		public static void Receive<T00, T01>(byte[] _bytes, out T00 _obj00, out T01 _obj01) {
			int _currentSize = CurrentSizeStart();
			GetValue(_bytes, out _obj00, ref _currentSize);
			GetValue(_bytes, out _obj01, ref _currentSize);
		}
		public static void Receive<T00, T01, T02>(byte[] _bytes, out T00 _obj00, out T01 _obj01, out T02 _obj02) {
			int _currentSize = CurrentSizeStart();
			GetValue(_bytes, out _obj00, ref _currentSize);
			GetValue(_bytes, out _obj01, ref _currentSize);
			GetValue(_bytes, out _obj02, ref _currentSize);
		}
		public static void Receive<T00, T01, T02, T03>(byte[] _bytes, out T00 _obj00, out T01 _obj01, out T02 _obj02, out T03 _obj03) {
			int _currentSize = CurrentSizeStart();
			GetValue(_bytes, out _obj00, ref _currentSize);
			GetValue(_bytes, out _obj01, ref _currentSize);
			GetValue(_bytes, out _obj02, ref _currentSize);
			GetValue(_bytes, out _obj03, ref _currentSize);
		}
		public static void Receive<T00, T01, T02, T03, T04>(byte[] _bytes, out T00 _obj00, out T01 _obj01, out T02 _obj02, out T03 _obj03, out T04 _obj04) {
			int _currentSize = CurrentSizeStart();
			GetValue(_bytes, out _obj00, ref _currentSize);
			GetValue(_bytes, out _obj01, ref _currentSize);
			GetValue(_bytes, out _obj02, ref _currentSize);
			GetValue(_bytes, out _obj03, ref _currentSize);
			GetValue(_bytes, out _obj04, ref _currentSize);
		}
		public static void Receive<T00, T01, T02, T03, T04, T05>(byte[] _bytes, out T00 _obj00, out T01 _obj01, out T02 _obj02, out T03 _obj03, out T04 _obj04, out T05 _obj05) {
			int _currentSize = CurrentSizeStart();
			GetValue(_bytes, out _obj00, ref _currentSize);
			GetValue(_bytes, out _obj01, ref _currentSize);
			GetValue(_bytes, out _obj02, ref _currentSize);
			GetValue(_bytes, out _obj03, ref _currentSize);
			GetValue(_bytes, out _obj04, ref _currentSize);
			GetValue(_bytes, out _obj05, ref _currentSize);
		}
		public static void Receive<T00, T01, T02, T03, T04, T05, T06>(byte[] _bytes, out T00 _obj00, out T01 _obj01, out T02 _obj02, out T03 _obj03, out T04 _obj04, out T05 _obj05, out T06 _obj06) {
			int _currentSize = CurrentSizeStart();
			GetValue(_bytes, out _obj00, ref _currentSize);
			GetValue(_bytes, out _obj01, ref _currentSize);
			GetValue(_bytes, out _obj02, ref _currentSize);
			GetValue(_bytes, out _obj03, ref _currentSize);
			GetValue(_bytes, out _obj04, ref _currentSize);
			GetValue(_bytes, out _obj05, ref _currentSize);
			GetValue(_bytes, out _obj06, ref _currentSize);
		}
		public static void Receive<T00, T01, T02, T03, T04, T05, T06, T07>(byte[] _bytes, out T00 _obj00, out T01 _obj01, out T02 _obj02, out T03 _obj03, out T04 _obj04, out T05 _obj05, out T06 _obj06, out T07 _obj07) {
			int _currentSize = CurrentSizeStart();
			GetValue(_bytes, out _obj00, ref _currentSize);
			GetValue(_bytes, out _obj01, ref _currentSize);
			GetValue(_bytes, out _obj02, ref _currentSize);
			GetValue(_bytes, out _obj03, ref _currentSize);
			GetValue(_bytes, out _obj04, ref _currentSize);
			GetValue(_bytes, out _obj05, ref _currentSize);
			GetValue(_bytes, out _obj06, ref _currentSize);
			GetValue(_bytes, out _obj07, ref _currentSize);
		}
		public static void Receive<T00, T01, T02, T03, T04, T05, T06, T07, T08>(byte[] _bytes, out T00 _obj00, out T01 _obj01, out T02 _obj02, out T03 _obj03, out T04 _obj04, out T05 _obj05, out T06 _obj06, out T07 _obj07, out T08 _obj08) {
			int _currentSize = CurrentSizeStart();
			GetValue(_bytes, out _obj00, ref _currentSize);
			GetValue(_bytes, out _obj01, ref _currentSize);
			GetValue(_bytes, out _obj02, ref _currentSize);
			GetValue(_bytes, out _obj03, ref _currentSize);
			GetValue(_bytes, out _obj04, ref _currentSize);
			GetValue(_bytes, out _obj05, ref _currentSize);
			GetValue(_bytes, out _obj06, ref _currentSize);
			GetValue(_bytes, out _obj07, ref _currentSize);
			GetValue(_bytes, out _obj08, ref _currentSize);
		}
		public static void Receive<T00, T01, T02, T03, T04, T05, T06, T07, T08, T09>(byte[] _bytes, out T00 _obj00, out T01 _obj01, out T02 _obj02, out T03 _obj03, out T04 _obj04, out T05 _obj05, out T06 _obj06, out T07 _obj07, out T08 _obj08, out T09 _obj09) {
			int _currentSize = CurrentSizeStart();
			GetValue(_bytes, out _obj00, ref _currentSize);
			GetValue(_bytes, out _obj01, ref _currentSize);
			GetValue(_bytes, out _obj02, ref _currentSize);
			GetValue(_bytes, out _obj03, ref _currentSize);
			GetValue(_bytes, out _obj04, ref _currentSize);
			GetValue(_bytes, out _obj05, ref _currentSize);
			GetValue(_bytes, out _obj06, ref _currentSize);
			GetValue(_bytes, out _obj07, ref _currentSize);
			GetValue(_bytes, out _obj08, ref _currentSize);
			GetValue(_bytes, out _obj09, ref _currentSize);
		}
		public static void Receive<T00, T01, T02, T03, T04, T05, T06, T07, T08, T09, T10>(byte[] _bytes, out T00 _obj00, out T01 _obj01, out T02 _obj02, out T03 _obj03, out T04 _obj04, out T05 _obj05, out T06 _obj06, out T07 _obj07, out T08 _obj08, out T09 _obj09, out T10 _obj10) {
			int _currentSize = CurrentSizeStart();
			GetValue(_bytes, out _obj00, ref _currentSize);
			GetValue(_bytes, out _obj01, ref _currentSize);
			GetValue(_bytes, out _obj02, ref _currentSize);
			GetValue(_bytes, out _obj03, ref _currentSize);
			GetValue(_bytes, out _obj04, ref _currentSize);
			GetValue(_bytes, out _obj05, ref _currentSize);
			GetValue(_bytes, out _obj06, ref _currentSize);
			GetValue(_bytes, out _obj07, ref _currentSize);
			GetValue(_bytes, out _obj08, ref _currentSize);
			GetValue(_bytes, out _obj09, ref _currentSize);
			GetValue(_bytes, out _obj10, ref _currentSize);
		}
		public static void Receive<T00, T01, T02, T03, T04, T05, T06, T07, T08, T09, T10, T11>(byte[] _bytes, out T00 _obj00, out T01 _obj01, out T02 _obj02, out T03 _obj03, out T04 _obj04, out T05 _obj05, out T06 _obj06, out T07 _obj07, out T08 _obj08, out T09 _obj09, out T10 _obj10, out T11 _obj11) {
			int _currentSize = CurrentSizeStart();
			GetValue(_bytes, out _obj00, ref _currentSize);
			GetValue(_bytes, out _obj01, ref _currentSize);
			GetValue(_bytes, out _obj02, ref _currentSize);
			GetValue(_bytes, out _obj03, ref _currentSize);
			GetValue(_bytes, out _obj04, ref _currentSize);
			GetValue(_bytes, out _obj05, ref _currentSize);
			GetValue(_bytes, out _obj06, ref _currentSize);
			GetValue(_bytes, out _obj07, ref _currentSize);
			GetValue(_bytes, out _obj08, ref _currentSize);
			GetValue(_bytes, out _obj09, ref _currentSize);
			GetValue(_bytes, out _obj10, ref _currentSize);
			GetValue(_bytes, out _obj11, ref _currentSize);
		}
		public static void Receive<T00, T01, T02, T03, T04, T05, T06, T07, T08, T09, T10, T11, T12>(byte[] _bytes, out T00 _obj00, out T01 _obj01, out T02 _obj02, out T03 _obj03, out T04 _obj04, out T05 _obj05, out T06 _obj06, out T07 _obj07, out T08 _obj08, out T09 _obj09, out T10 _obj10, out T11 _obj11, out T12 _obj12) {
			int _currentSize = CurrentSizeStart();
			GetValue(_bytes, out _obj00, ref _currentSize);
			GetValue(_bytes, out _obj01, ref _currentSize);
			GetValue(_bytes, out _obj02, ref _currentSize);
			GetValue(_bytes, out _obj03, ref _currentSize);
			GetValue(_bytes, out _obj04, ref _currentSize);
			GetValue(_bytes, out _obj05, ref _currentSize);
			GetValue(_bytes, out _obj06, ref _currentSize);
			GetValue(_bytes, out _obj07, ref _currentSize);
			GetValue(_bytes, out _obj08, ref _currentSize);
			GetValue(_bytes, out _obj09, ref _currentSize);
			GetValue(_bytes, out _obj10, ref _currentSize);
			GetValue(_bytes, out _obj11, ref _currentSize);
			GetValue(_bytes, out _obj12, ref _currentSize);
		}
		/// <summary>
		/// Largest overload: sixteen values read back-to-back from offset 1, so the payload's field
		/// order fixes the order of the out arguments.
		/// </summary>
		public static void Receive<T00, T01, T02, T03, T04, T05, T06, T07, T08, T09, T10, T11, T12, T13, T14, T15>(byte[] _bytes, out T00 _obj00, out T01 _obj01, out T02 _obj02, out T03 _obj03, out T04 _obj04, out T05 _obj05, out T06 _obj06, out T07 _obj07, out T08 _obj08, out T09 _obj09, out T10 _obj10, out T11 _obj11, out T12 _obj12, out T13 _obj13, out T14 _obj14, out T15 _obj15) {
			int _currentSize = CurrentSizeStart();
			GetValue(_bytes, out _obj00, ref _currentSize);
			GetValue(_bytes, out _obj01, ref _currentSize);
			GetValue(_bytes, out _obj02, ref _currentSize);
			GetValue(_bytes, out _obj03, ref _currentSize);
			GetValue(_bytes, out _obj04, ref _currentSize);
			GetValue(_bytes, out _obj05, ref _currentSize);
			GetValue(_bytes, out _obj06, ref _currentSize);
			GetValue(_bytes, out _obj07, ref _currentSize);
			GetValue(_bytes, out _obj08, ref _currentSize);
			GetValue(_bytes, out _obj09, ref _currentSize);
			GetValue(_bytes, out _obj10, ref _currentSize);
			GetValue(_bytes, out _obj11, ref _currentSize);
			GetValue(_bytes, out _obj12, ref _currentSize);
			GetValue(_bytes, out _obj13, ref _currentSize);
			GetValue(_bytes, out _obj14, ref _currentSize);
			GetValue(_bytes, out _obj15, ref _currentSize);
		}
	}
}
