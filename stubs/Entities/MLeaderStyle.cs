// ZWCAD stand-in: MLeaderStyle (the settings MLeaderStyleImporter copies) and its enums.
using ZwSoft.ZwCAD.Colors;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    public enum TextAlignmentType { LeftAlignment = 0, CenterAlignment = 1, RightAlignment = 2 }
    public enum TextAttachmentType { AttachmentTopOfTop = 0, AttachmentMiddleOfTop = 1, AttachmentMiddle = 3, AttachmentBottomLine = 8 }
    public enum ContentType { NoneContent = 0, BlockContent = 1, MTextContent = 2, ToleranceContent = 3 }

    public class MLeaderStyle : DBObject
    {
        public string Name { get; set; } = "";
        public ObjectId ArrowSymbolId { get; set; }
        public bool Annotative { get; set; }
        public double ArrowSize { get; set; } = 4;
        public Color BlockColor { get; set; } = new Color();
        public double BlockRotation { get; set; }
        public int BlockConnectionType { get; set; }
        public double BlockScale { get; set; } = 1;
        public double BreakSize { get; set; } = 3.75;
        public double DoglegLength { get; set; } = 8;
        public int DrawLeaderOrderType { get; set; }
        public bool EnableBlockRotation { get; set; } = true;
        public bool EnableBlockScale { get; set; } = true;
        public bool EnableDogleg { get; set; } = true;
        public bool EnableFrameText { get; set; }
        public bool EnableLanding { get; set; } = true;
        public bool ExtendLeaderToText { get; set; }
        public int FirstSegmentAngleConstraint { get; set; }
        public double LandingGap { get; set; } = 2;
        public Color LeaderLineColor { get; set; } = new Color();
        public int LeaderLineType { get; set; } = 1;
        public LineWeight LeaderLineWeight { get; set; }
        public int MaxLeaderSegmentsPoints { get; set; } = 2;
        public double Scale { get; set; } = 1;
        public int SecondSegmentAngleConstraint { get; set; }
        public bool TextAlignAlwaysLeft { get; set; }
        public TextAlignmentType TextAlignmentType { get; set; }
        public int TextAngleType { get; set; } = 1;
        public int TextAttachmentDirection { get; set; }
        public TextAttachmentType TextAttachmentType { get; set; } = TextAttachmentType.AttachmentMiddle;
        public Color TextColor { get; set; } = new Color();
        public double TextHeight { get; set; } = 4;
        public ContentType ContentType { get; set; } = ContentType.MTextContent;

        // Names the style and adds it to the database's multileader style dictionary under that name.
        public void PostMLeaderStyleToDb(Database database, string styleName)
        {
            Name = styleName;
            // Starts and commits its own transaction and adds the style itself only when it has no
            // id yet, returning nothing; ZWCAD's method returns the style's ObjectId and leaves
            // AddNewlyCreatedDBObject to the caller's transaction.
            using (var tr = database.TransactionManager.StartTransaction())
            {
                var dict = (DBDictionary)tr.GetObject(database.MLeaderStyleDictionaryId, OpenMode.ForWrite);
                bool isNew = ObjectId.IsNull;
                dict.SetAt(styleName, this);
                if (isNew) tr.AddNewlyCreatedDBObject(this, true);
                tr.Commit();
            }
        }
    }
}
