/*
 * A hand-written recursive-descent JSON reader and a matching writer. JsonDecode starts
 * parseValue, which looks at the first non-space character and passes to parseObject, parseArray,
 * parseString, parseNumber or matchWord; these recurse into each other and share one cursor
 * (index) and one success flag, both passed by ref. When any step fails it clears success, and the
 * whole decode gives null rather than part of a result. JsonEncode walks the value graph the other
 * way through serializeValue, appending to one StringBuilder.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

// JSON reader and writer for books, config, saves and achievements.
// Objects come back as Hashtable, arrays as ArrayList, numbers as double, true/false as bool, null as null.
// Input that is not JSON decodes to null.
public class BBJSONParser {
	
	public static object JsonDecode(string json) {
		if (json == null) {
			return null;
		}
		int index = 0;
		bool success = true;
		object value = parseValue(json, ref index, ref success);
		if (!success) {
			return null;
		}
		skipWhitespace(json, ref index);
		// Text after the first value makes the decode fail, so "1 2" parses 1, stops with index at
		// 2 and returns null.
		if (index != json.Length) {
			return null;
		}
		return value;
	}
	
	public static string JsonEncode(object json) {
		StringBuilder builder = new StringBuilder();
		serializeValue(json, builder);
		return builder.ToString();
	}
	
	// reading
	
	static void skipWhitespace(string json, ref int index) {
		// The byte order mark counts as whitespace, so a file saved with one at its start still
		// decodes.
		while (index < json.Length && (json[index] == ' ' || json[index] == '\t' || json[index] == '\n' || json[index] == '\r' || json[index] == '\uFEFF')) {
			index++;
		}
	}
	
	static object parseValue(string json, ref int index, ref bool success) {
		skipWhitespace(json, ref index);
		if (index >= json.Length) {
			success = false;
			return null;
		}
		char c = json[index];
		if (c == '{') {
			return parseObject(json, ref index, ref success);
		}
		if (c == '[') {
			return parseArray(json, ref index, ref success);
		}
		if (c == '"') {
			return parseString(json, ref index, ref success);
		}
		if (c == '-' || (c >= '0' && c <= '9')) {
			return parseNumber(json, ref index, ref success);
		}
		// matchWord compares only the word's letters, so "nullx" consumes "null" and leaves 'x'
		// for the caller, which rejects it as trailing text or as a missing separator.
		if (matchWord(json, ref index, "true")) {
			return true;
		}
		if (matchWord(json, ref index, "false")) {
			return false;
		}
		if (matchWord(json, ref index, "null")) {
			return null;
		}
		success = false;
		return null;
	}
	
	static bool matchWord(string json, ref int index, string word) {
		if (string.CompareOrdinal(json, index, word, 0, word.Length) == 0) {
			index += word.Length;
			return true;
		}
		return false;
	}
	
	static Hashtable parseObject(string json, ref int index, ref bool success) {
		Hashtable table = new Hashtable();
		index++; // {
		skipWhitespace(json, ref index);
		if (index < json.Length && json[index] == '}') {
			index++;
			return table;
		}
		while (success) {
			skipWhitespace(json, ref index);
			// A trailing comma fails here: in {"a":1,} the character after the comma is '}' where
			// a key's quote is required.
			if (index >= json.Length || json[index] != '"') {
				success = false;
				return null;
			}
			string key = parseString(json, ref index, ref success);
			if (!success) {
				return null;
			}
			skipWhitespace(json, ref index);
			if (index >= json.Length || json[index] != ':') {
				success = false;
				return null;
			}
			index++;
			object value = parseValue(json, ref index, ref success);
			if (!success) {
				return null;
			}
			// A repeated key overwrites, so {"a":1,"a":2} gives a = 2.
			table[key] = value;
			
			skipWhitespace(json, ref index);
			if (index >= json.Length) {
				success = false;
				return null;
			}
			if (json[index] == ',') {
				index++;
			} else if (json[index] == '}') {
				index++;
				return table;
			} else {
				success = false;
				return null;
			}
		}
		return null;
	}
	
	static ArrayList parseArray(string json, ref int index, ref bool success) {
		ArrayList array = new ArrayList();
		index++; // [
		skipWhitespace(json, ref index);
		if (index < json.Length && json[index] == ']') {
			index++;
			return array;
		}
		while (success) {
			// parseValue rejects ']' at this point, so [1,] fails instead of giving a list with a
			// null at the end.
			object value = parseValue(json, ref index, ref success);
			if (!success) {
				return null;
			}
			array.Add(value);
			
			skipWhitespace(json, ref index);
			if (index >= json.Length) {
				success = false;
				return null;
			}
			if (json[index] == ',') {
				index++;
			} else if (json[index] == ']') {
				index++;
				return array;
			} else {
				success = false;
				return null;
			}
		}
		return null;
	}
	
	static string parseString(string json, ref int index, ref bool success) {
		StringBuilder builder = new StringBuilder();
		index++; // opening quote
		while (index < json.Length) {
			// index is advanced past each character as it is read, so when the closing quote
			// returns, the cursor is already past it.
			char c = json[index++];
			if (c == '"') {
				return builder.ToString();
			}
			if (c != '\\') {
				builder.Append(c);
				continue;
			}
			if (index >= json.Length) {
				break;
			}
			c = json[index++];
			if (c == '"') {
				builder.Append('"');
			} else if (c == '\\') {
				builder.Append('\\');
			} else if (c == '/') {
				builder.Append('/');
			} else if (c == 'b') {
				builder.Append('\b');
			} else if (c == 'f') {
				builder.Append('\f');
			} else if (c == 'n') {
				builder.Append('\n');
			} else if (c == 'r') {
				builder.Append('\r');
			} else if (c == 't') {
				builder.Append('\t');
			} else if (c == 'u') {
				int code;
				if (json.Length - index < 4 || !int.TryParse(json.Substring(index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code)) {
					break;
				}
				builder.Append((char)code);
				index += 4;
			} else {
				// An escape letter outside the list, or a string with no closing quote, falls
				// through to the failure below.
				break;
			}
		}
		success = false;
		return null;
	}
	
	static object parseNumber(string json, ref int index, ref bool success) {
		int start = index;
		// The scan only collects the characters a number may hold, and double.TryParse then
		// decides; "1.5e3" gives 1500.0, while "1-2" is collected whole and rejected.
		while (index < json.Length && "0123456789+-.eE".IndexOf(json[index]) >= 0) {
			index++;
		}
		double number;
		if (!double.TryParse(json.Substring(start, index - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number)) {
			success = false;
			return null;
		}
		return number;
	}
	
	// writing
	
	static void serializeValue(object value, StringBuilder builder) {
		// The order of the tests matters: bool is handled before the numeric types, and
		// IDictionary before IList, so a Hashtable is written as an object.
		if (value == null) {
			builder.Append("null");
		} else if (value is string) {
			serializeString(value as string, builder);
		} else if (value is bool) {
			builder.Append((bool)value ? "true" : "false");
		} else if (value is IDictionary) {
			serializeObject(value as IDictionary, builder);
		} else if (value is IList) {
			serializeArray(value as IList, builder);
		} else if (value is double) {
			// "R" keeps enough digits for the value to parse back unchanged, and the invariant
			// culture always writes '.' as the decimal point.
			builder.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
		} else if (value is float) {
			builder.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
		} else if (value is int || value is long || value is short || value is byte || value is uint || value is ulong || value is decimal) {
			builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
		} else {
			// Any other type, such as an enum, is written as its ToString text in quotes, so it
			// decodes back as a string.
			serializeString(value.ToString(), builder);
		}
	}
	
	static void serializeObject(IDictionary table, StringBuilder builder) {
		builder.Append('{');
		bool first = true;
		// Keys come out in the dictionary's own enumeration order; for a Hashtable this is not the
		// order in which they were added.
		foreach (DictionaryEntry entry in table) {
			if (!first) {
				builder.Append(',');
			}
			first = false;
			serializeString(entry.Key.ToString(), builder);
			builder.Append(':');
			serializeValue(entry.Value, builder);
		}
		builder.Append('}');
	}
	
	static void serializeArray(IList array, StringBuilder builder) {
		builder.Append('[');
		for (int i = 0; i < array.Count; i++) {
			if (i > 0) {
				builder.Append(',');
			}
			serializeValue(array[i], builder);
		}
		builder.Append(']');
	}
	
	static void serializeString(string aString, StringBuilder builder) {
		builder.Append('"');
		foreach (char c in aString) {
			if (c == '"') {
				builder.Append("\\\"");
			} else if (c == '\\') {
				builder.Append("\\\\");
			} else if (c == '\n') {
				builder.Append("\\n");
			} else if (c == '\r') {
				builder.Append("\\r");
			} else if (c == '\t') {
				builder.Append("\\t");
			} else if (c == '\b') {
				builder.Append("\\b");
			} else if (c == '\f') {
				builder.Append("\\f");
			} else if (c < ' ') {
				builder.Append("\\u" + ((int)c).ToString("x4"));
			} else {
				builder.Append(c);
			}
		}
		builder.Append('"');
	}
}
