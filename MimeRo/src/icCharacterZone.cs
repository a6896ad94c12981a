namespace MimeRo
{
	/// <summary>
	/// One character box inside a zone (CharacterZone table), with coordinates relative to the
	/// zone. _CharZoneID is the table's ID: 0 until the box is saved, so ZoneTuner inserts new
	/// boxes and updates saved ones. The CharNo passed in is not kept: ZoneTuner numbers the boxes
	/// by their place in its list when it saves them.
	/// </summary>
	public class icCharacterZone
	{
		public	int		_CharZoneID		= 0;
		public	int		_ZoneID			= 0;
		public	int		_Left			= 0;
		public	int		_Top			= 0;
		public	int		_Right			= 0;
		public	int		_Bottom			= 0;
		// "O" when the box is read by OCR (IsOCR), "I" otherwise.
		public	string	_OCRType		= "O";
		public	string	_DataType		= "";

		public icCharacterZone(int zoneID, int charNo, int left, int top, int right, int bottom, string ocrType, string dataType)
		{
			_ZoneID		= zoneID;
			_Left		= left;
			_Top		= top;
			_Right		= right;
			_Bottom		= bottom;
			_OCRType	= ocrType;
			_DataType	= dataType;
		}

		public int GetWidth()
		{
			return _Right - _Left;
		}

		public int GetHeight()
		{
			return _Bottom - _Top;
		}
	}
}
