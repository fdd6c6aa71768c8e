// Stand-in for LORMETRO's table data (the widget is not available here; the game's own copies of
// DatumElementList, BodyRect and ScrollWatcher are in src/LORMETRO/Widgets/Table/): a datum is one
// row of the table, with a uid and one element per column.
namespace LORMETRO.Widgets.Table
{
	public class Datum
	{
		public string uid;
		public readonly DatumElementList elements;

		Datum(string uid)
		{
			this.uid = uid;
			elements = new DatumElementList(this);
		}

		public static Datum Body(string uid)
		{
			return new Datum(uid);
		}
	}

	// One cell: for a text column the text, for an image column the key of its sprite.
	public class Element
	{
		public string value;

		public Element(Datum datum, string value, int index)
		{
			this.value = value;
		}
	}

	// Named by DatumElementList's unused field; nothing else uses it.
	public class Control
	{
	}
}
