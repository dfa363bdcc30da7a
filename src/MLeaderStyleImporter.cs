/*
 * Copies one multileader style by name from a drawing file into the working database. Import reads
 * the file into a separate database that has no document. It copies the listed settings from the
 * found style onto a fresh MLeaderStyle through CloneMLeaderStyle, and copies the arrow block
 * across when the source uses one. It then posts the new style under the same name. The public
 * Style field holds the style object built by the last Import call.
 */
using System.IO;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;

namespace ZWLibrary
{
    /// <summary>
    /// Import N MLeaderStyles with their settings from given dwg file.
    /// TextStyleId of MLeaderStyle can be either CAD-build textStyle or new one you must create.
    /// </summary>
    public class MLeaderStyleImporter
    {
        /// <summary>
        /// Fixed at construction, but Import checks that the file exists on every call, so a file
        /// deleted later gives FileNotFound.
        /// </summary>
        private string Path;
        public MLeaderStyle Style;

        public MLeaderStyleImporter(string path)
        {
            Path = path;
        }

        /// <summary>
        /// Импортировать стиль
        /// </summary>
        public ErrorStatus Import(string styleName)
        {
            if (string.IsNullOrEmpty(Path) || !File.Exists(Path))
            {
                return ErrorStatus.FileNotFound;
            }

            ErrorStatus result = ErrorStatus.OK;
            Database db = HostApplicationServices.WorkingDatabase;

            // Style is replaced on each call before the source file is opened. After a KeyNotFound
            // result it therefore holds an unposted object with only its name set.
            Style = new MLeaderStyle();
            Style.Name = styleName;

            // The side database is built without default contents and without a document (flags
            // false, true). The using block disposes it after the arrow block has been cloned out.
            using (Database importingDb = new Database(false, true))
            {
                // OpenForReadAndAllShare lets the file be read while other processes also have it
                // open.
                importingDb.ReadDwgFile(Path, FileOpenMode.OpenForReadAndAllShare, true, string.Empty);

                Transaction importingTr = importingDb.TransactionManager.StartTransaction();
                using (importingTr)
                {
                    DBDictionary mlsDict = importingTr.GetObject(importingDb.MLeaderStyleDictionaryId, OpenMode.ForRead) as DBDictionary;

                    if (mlsDict.Contains(styleName))
                    {
                        MLeaderStyle outerStyle = importingTr.GetObject(mlsDict.GetAt(styleName), OpenMode.ForRead) as MLeaderStyle;

                        CloneMLeaderStyle(Style, outerStyle);

                        // The built-in default arrow has a null id: there is no block to clone and the
                        // style keeps the default arrow.
                        if (!outerStyle.ArrowSymbolId.IsNull)
                        {
                            // Создаем коллекцию разрешающую клонирование элементов
                            ObjectIdCollection psIds = new ObjectIdCollection();

                            psIds.Add(outerStyle.ArrowSymbolId);
                            IdMapping iMap = new IdMapping();
                            // The arrow block is cloned into the working database's block table.
                            // DuplicateRecordCloning.Replace means a block of the same name
                            // already there is overwritten by the source block.
                            importingDb.WblockCloneObjects(psIds, db.BlockTableId, iMap, DuplicateRecordCloning.Replace, false);

                            // The mapping pairs the source id with the id of its copy in the
                            // working database, and that copy's id becomes the new style's arrow.
                            ObjectId id = iMap[psIds[0]].Value;
                            if (id.IsValid)
                            {
                                Style.ArrowSymbolId = id;
                            }
                        }
                    }
                    else
                    {
                        result = ErrorStatus.KeyNotFound;
                    }

                    importingTr.Commit();
                }
            }
            // The style is posted only when the name was found, so a missing name leaves the
            // drawing as it was.
            if (result == ErrorStatus.OK)
                Style.PostMLeaderStyleToDb(db, styleName);

            return result;
        }

        /// <summary>
        /// Copies the listed settings one by one. TextStyleId and ArrowSymbolId are not among them,
        /// so the text style is not taken from the source, and the arrow is handled separately in
        /// Import.
        /// </summary>
        private void CloneMLeaderStyle(MLeaderStyle style, MLeaderStyle outStyle)
        {
            style.Annotative = outStyle.Annotative;
            style.ArrowSize = outStyle.ArrowSize;

            style.BlockColor = outStyle.BlockColor;
            style.BlockRotation = outStyle.BlockRotation;
            style.BlockConnectionType = outStyle.BlockConnectionType;
            style.BlockScale = outStyle.BlockScale;

            style.BreakSize = outStyle.BreakSize;
            style.DoglegLength = outStyle.DoglegLength;

            style.DrawLeaderOrderType = outStyle.DrawLeaderOrderType;
            style.EnableBlockRotation = outStyle.EnableBlockRotation;
            style.EnableBlockScale = outStyle.EnableBlockScale;
            style.EnableDogleg = outStyle.EnableDogleg;
            style.EnableFrameText = outStyle.EnableFrameText;
            style.EnableLanding = outStyle.EnableLanding;

            style.ExtendLeaderToText = outStyle.ExtendLeaderToText;

            style.FirstSegmentAngleConstraint = outStyle.FirstSegmentAngleConstraint;

            style.LandingGap = outStyle.LandingGap;

            style.LeaderLineColor = outStyle.LeaderLineColor;
            style.LeaderLineType = outStyle.LeaderLineType;
            style.LeaderLineWeight = outStyle.LeaderLineWeight;

            style.MaxLeaderSegmentsPoints = outStyle.MaxLeaderSegmentsPoints;

            style.Scale = outStyle.Scale;
            style.SecondSegmentAngleConstraint = outStyle.SecondSegmentAngleConstraint;
            style.TextAlignAlwaysLeft = outStyle.TextAlignAlwaysLeft;

            TextAlignmentType textAlignmentType = outStyle.TextAlignmentType;
            style.TextAlignmentType = textAlignmentType;

            style.TextAngleType = outStyle.TextAngleType;
            style.TextAttachmentDirection = outStyle.TextAttachmentDirection;

            TextAttachmentType textAttachmentType = outStyle.TextAttachmentType;
            style.TextAttachmentType = textAttachmentType;

            style.TextColor = outStyle.TextColor;


            double textHeight = outStyle.TextHeight;
            style.TextHeight = textHeight;

            ContentType type = outStyle.ContentType;
            style.ContentType = type;
        }
    }
}
