using System;
using System.Text.RegularExpressions;
using System.Text;
using System.Collections.Generic;

namespace BRARIVEL {
	public static class Text {
		public static string RemoveRubi (string text) {
			var str = new StringBuilder(text);

			for(;;){
				// Each pass removes the span from the first '<' to the first '>' that follows it.
				int first = str.ToString().IndexOf("<");
				if(first == -1)
					break;
				
				int end = str.ToString().IndexOf(">", first);
				if(end == -1)
					break;
		
				str.Remove(first ,end - first + 1);
			}

			return str.ToString();
		}
	}

	public static class NgWord {
		/// <summary>
		/// 名前の入力が日本語OKかをチェック(数値、半角英語、半角記号もOK）
		/// </summary>
		/// <returns><c>true</c> if this instance is ng word the specified text nullCheck; otherwise, <c>false</c>.</returns>
		/// <param name="text">Text.</param>
		public static bool IsNgWord(string text, bool nullCheck = true) {
			// With nullCheck off, an empty or null name is allowed; otherwise it is rejected.
			if (!nullCheck && (text == null || text.Length == 0)) {
				return false;
			}

			if (string.IsNullOrEmpty (text)) {
				return true;
			}

			int lastIndex = text.Length - 1;
			// 先頭、最後に空白文字があるのはOKでない
			if (text [0] == '\u3000' ||
			    text [0] == ' ' ||
			    text [lastIndex] == '\u3000' ||
			    text [lastIndex] == ' ') {
				return true;
			}

			// 2つ以上連続する空白文字があるとだめ
			int doubleSpace = text.IndexOf ("  ");
			int fullDoubleSpace = text.IndexOf ("\u3000\u3000");
			if (doubleSpace >= 0 || fullDoubleSpace >= 0) {
				return true;
			}

			// 文字列がダメなものが含まれていたらダメ
			foreach (var c in text) {
				if (!CharChecker.IsAsciiDigit (c) &&
				    !CharChecker.IsAlphabet (c) &&
				    !CharChecker.IsHiragana (c) &&
				    !CharChecker.IsFullwidthKatakana (c) &&
				    !CharChecker.IsHalfwidthKatakana (c) &&
				    !CharChecker.IsKanji (c) &&
				    !CharChecker.IsHalfSymbol (c) &&
				    c != '\u3000' &&
				    c != '\uFF01' &&
				    c != '\uFF1F' &&
				    c != '\u3001' &&
				    c != '\u3002' &&
				    c != '\u3005') {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// 許容されないチャーがあるかのチェック
		/// </summary>
		/// <returns><c>true</c> if this instance is ng char the specified text; otherwise, <c>false</c>.</returns>
		/// <param name="text">Text.</param>
		public static bool IsNgChar(string text) {
			// 文字列がダメなものが含まれていたらダメ
			foreach (var c in text) {
				if (!CharChecker.IsAsciiDigit (c) &&
				    !CharChecker.IsAlphabet (c) &&
				    !CharChecker.IsHiragana (c) &&
				    !CharChecker.IsFullwidthKatakana (c) &&
				    !CharChecker.IsHalfwidthKatakana (c) &&
				    !CharChecker.IsKanji (c) &&
				    !CharChecker.IsHalfSymbol (c) &&
				    c != '\u3000' &&
				    c != '\uFF01' &&
				    c != '\uFF1F' &&
				    c != '\u3001' &&
				    c != '\u3002' &&
				    c != '\u3005') {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 半角文字
		/// </summary>
		/// <returns><c>true</c> if this instance is hankaku the specified text; otherwise, <c>false</c>.</returns>
		/// <param name="text">Text.</param>
		public static bool IsHankaku(string text) {
			foreach (var c in text) {
				// True as soon as any single character is printable ASCII or DEL, not only when
				// every character is.
				if (Regex.IsMatch(c + string.Empty, "^[\\x20-\\x7F]+$")) {
					return true;
				}
			}
			return false;
		}
	}

	public static class CharChecker {
		/// <summary>
		/// 日本語の「ひらがな」が含まれているかを返す
		/// </summary>
		public static bool IsHiragana(char c)
		{
			// Also accepts the prolonged sound mark and U+30A0, which is in the katakana block
			// too.
			return (0x3041 <= c && c <= 0x309F) || c == 0x30FC || c == 0x30A0;
		}

		/// <summary>
		/// 日本語の「全角カタカナ」が含まれているかを返す
		/// </summary>
		public static bool IsFullwidthKatakana(char c)
		{
			return (0x30A0 <= c && c <= 0x30FF) || (0x31F0 <= c && c <= 0x31FF) || (0x3099 <= c && c <= 0x309C);
		}

		/// <summary>
		/// 日本語の「半角カタカナ」が含まれているかを返す
		/// </summary>
		public static bool IsHalfwidthKatakana(char c)
		{
			return (0xFF65 <= c && c <= 0xFF9F);
		}

		/// <summary>
		/// 「漢字」が含まれているかを返す
		/// </summary>
		public static bool IsKanji(char c)
		{
			return (0x4E00 <= c && c <= 0x9FCF) || (0xF900 <= c && c <= 0xFAFF) || (0x3400 <= c && c <= 0x4DBF);
		}

		/// <summary>
		/// ASCIIの数字が含まれているかを返す
		/// </summary>
		public static bool IsAsciiDigit(char c)
		{
			return ('0' <= c && c <= '9') || (0xff10 <= c && c <= 0xFF19);
		}

		/// <summary>
		/// アルファベットが含まれているかを返す
		/// </summary>
		public static bool IsAlphabet(char c)
		{
			return ('A' <= c && c <= 'Z') || (0xFF21 <= c && c <= 0xFF3A) || ('a' <= c && c <= 'z') || (0xFF41 <= c && c <= 0xFF5a);
		}


		/// <summary>
		/// 半角記号が含まれているかを返す
		/// </summary>
		public static bool IsHalfSymbol(char c)
		{
			return (' ' <= c && c <= '/') || (':' <= c && c <= '@') || ('[' <= c && c <= '`') || ('{' <= c && c <= 0x7f);
		}
	}
}
