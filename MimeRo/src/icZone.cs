namespace MimeRo
{
	/// <summary>
	/// Memory defined zone//
	/// 10/03 - make it do both
	/// </summary>
	public class icZone
	{
		public	string	_Name			= "Zone";
		//
		public	int		_start			= 0;
		public	int		_length			= 0;
		//
		public	 int	_DocType		= 0;
		public	 int	_PageNo			= 0;
		//
		// no rounding to 10, all points based on points returned from zone!
		public	 int	_Left			= 0;
		public	 int	_Top			= 0;
		public	 int	_Right			= 0;
		public	 int	_Bottom			= 0;

		public	int		_ZoneID			= 0;
		public	string	_zoneType;

		public int GetHeight()
		{
			return _Bottom - _Top;
		}

		public int GetWidth()
		{
			return _Right - _Left;
		}

		/// <summary>
		/// The corners are swapped where needed so that Left &lt;= Right and Top &lt;= Bottom; for
		/// example (50,80,10,20) becomes Left 10, Top 20, Right 50, Bottom 80, and the width and
		/// height are never negative.
		/// </summary>
		public	icZone(int left, int top, int right, int bottom)
		{
			if( left <= right )
			{
				_Left	= left;
				_Right	= right;
			}
			else
			{
				_Left	= right;
				_Right	= left;
			}

			if( top <= bottom )
			{
				_Top	= top;
				_Bottom	= bottom;
			}
			else
			{
				_Top	= bottom;
				_Bottom	= top;
			}
		}
	}	
}
