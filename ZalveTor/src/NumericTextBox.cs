using System;
using System.Globalization;
using System.Windows.Forms;

namespace ZalveTor
{
	/// <summary>
	/// A TextBox that takes only numbers: digits, one decimal separator with at most MaxDecimals
	/// decimals, at most MaxDigits integer digits, a leading '-' when AllowNegative and the
	/// operators + - * / between numbers when AllowOperators. Typed keys that would break this are
	/// dropped; pasted or assigned text that breaks it is replaced by the last accepted text.
	/// </summary>
	public class NumericTextBox : TextBox
	{
		bool m_bAllowNegative = false;
		bool m_bAllowOperators = false;
		int m_MaxDecimals = 0;
		int m_MaxDigits = 10;
		string m_strLastText = string.Empty;

		public bool AllowNegative
		{
			get
			{
				return m_bAllowNegative;
			}
			set
			{
				m_bAllowNegative = value;
			}
		}
		public bool AllowOperators
		{
			get
			{
				return m_bAllowOperators;
			}
			set
			{
				m_bAllowOperators = value;
			}
		}
		public int MaxDecimals
		{
			get
			{
				return m_MaxDecimals;
			}
			set
			{
				m_MaxDecimals = value;
			}
		}
		public int MaxDigits
		{
			get
			{
				return m_MaxDigits;
			}
			set
			{
				m_MaxDigits = value;
			}
		}
		/// <summary>
		/// True when every character is allowed by the settings. Unfinished input such as "", "-"
		/// or "1." is valid, so it can be typed one key at a time.
		/// </summary>
		private bool IsValidText(string strText)
		{
			if(strText == null)
				return true;

			string strSeparator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
			int nDigits = 0;
			int nDecimals = 0;
			bool bDecimal = false;

			for(int i = 0; i < strText.Length; i++)
			{
				char c = strText[i];
				if(c >= '0' && c <= '9')
				{
					if(bDecimal)
					{
						if(++nDecimals > m_MaxDecimals)
							return false;
					}
					else if(++nDigits > m_MaxDigits)
						return false;
				}
				else if(string.CompareOrdinal(strText, i, strSeparator, 0, strSeparator.Length) == 0)
				{
					if(bDecimal || m_MaxDecimals <= 0)
						return false;
					bDecimal = true;
					i += strSeparator.Length - 1;
				}
				else if(c == '-' && i == 0)
				{
					// A leading '-' is the sign, even when operators are allowed.
					if(!m_bAllowNegative)
						return false;
				}
				else if(m_bAllowOperators && "+-*/".IndexOf(c) >= 0)
				{
					// Each number after an operator is counted on its own.
					nDigits = 0;
					nDecimals = 0;
					bDecimal = false;
				}
				else
					return false;
			}
			return true;
		}
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// Control keys (backspace, Ctrl+V and so on) go through; a paste is checked in
			// OnTextChanged.
			if(!char.IsControl(e.KeyChar))
			{
				string strText = this.Text;
				int nStart = Math.Min(this.SelectionStart, strText.Length);
				int nLength = Math.Min(this.SelectionLength, strText.Length - nStart);
				string strNew = strText.Substring(0, nStart) + e.KeyChar + strText.Substring(nStart + nLength);
				if(!IsValidText(strNew))
					e.Handled = true;
			}
			base.OnKeyPress(e);
		}
		protected override void OnTextChanged(EventArgs e)
		{
			if(!IsValidText(this.Text))
			{
				// Setting Text raises OnTextChanged again with the accepted value.
				this.Text = m_strLastText;
				this.SelectionStart = this.Text.Length;
				return;
			}
			m_strLastText = this.Text;
			base.OnTextChanged(e);
		}
	}
}
