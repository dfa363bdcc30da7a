using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.DatabaseServices;
using ErrorStatus = ZwSoft.ZwCAD.Runtime.ErrorStatus;

namespace ZWLibrary
{
    /// <summary>
    /// Factory class for working with hatches
    /// </summary>
    public class HatchFactory
    {
        /// <summary>
        /// Creates a solid associative hatch bounded by the given entity
        /// </summary>
        public static ErrorStatus Create(Entity baseEntity, Transaction tr, out Hatch hatch)
        {
            // Nothing here appends the hatch to a space or adds it to the transaction; the caller
            // owns that step, and the transaction argument is unused.
            hatch = new Hatch();
            hatch.SetDatabaseDefaults();

            hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");

            // Associative must be set before AppendLoop so the loop keeps its link to the source
            // entity and follows its edits.
            hatch.Associative = true;
            ObjectIdCollection sourceObjects = new ObjectIdCollection();
            sourceObjects.Add(baseEntity.Id);
            // The base entity must already be in the database, since the loop refers to it by id.
            hatch.AppendLoop(HatchLoopTypes.Outermost, sourceObjects);

            hatch.EvaluateHatch(true);
            return ErrorStatus.OK;
        }

        /// <summary>
        /// Creates a solid associative hatch bounded by the given entity
        /// </summary>
        public static ErrorStatus Create(ObjectId baseEntity, Transaction tr, out Hatch hatch)
        {
            hatch = new Hatch();
            hatch.SetDatabaseDefaults();

            hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");

            hatch.Associative = true;
            ObjectIdCollection sourceObjects = new ObjectIdCollection();
            sourceObjects.Add(baseEntity);
            hatch.AppendLoop(HatchLoopTypes.Outermost, sourceObjects);

            // The result is always OK; failures surface as exceptions.
            hatch.EvaluateHatch(true);
            return ErrorStatus.OK;
        }
    }
}
