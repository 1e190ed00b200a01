using System.Drawing;

namespace ZalriLio.SqlChangeset.Common
{
	/// <summary>
	/// Interface for manipulating the position of the Sql Changeset window.
	/// </summary>
	public interface IFormPositioning
	{
		/// <summary>
		/// Positions the Sql Changeset window at the given coordinates (in desktop space), including the
		/// alignment vertically with the plugin button.
		/// </summary>
		/// <param name="position">The desired position of the window in desktop coordinates.</param>
		void PositionForm(Rectangle position);

		/// <summary>
		/// Refocuses the form that is already open.
		/// </summary>
		void RefocusForm();
	}
}
