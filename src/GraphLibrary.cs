
/*
 * Builds user-control and graph-element instances from type-name strings, overriding the two
 * factory methods of VelnonorLibrary. NewUC turns a name into a ucItem subclass hosted in a
 * VelnonorUC, and NewGR turns a name into a grItem subclass drawn inside a ccGraph. Both compare
 * the whole string exactly and case-sensitively through a switch. Both return null when no case
 * matches, so a caller passing an unknown or misspelled type name gets null back rather than an
 * exception.
 */
namespace LorroZa
{
    class GraphLibrary : VelnonorLibrary
    {

        /// <summary>
        /// Maps newType to a new control whose parent is newParent. Only the cc-prefixed entries
        /// and ucCustomForm receive baseItem; the other uc-prefixed entries are built from the
        /// parent alone and ignore baseItem.
        /// </summary>
        public override ucItem NewUC(string newType, VelnonorUC newParent, VelnonorItem baseItem)
        {
            // Stays null when newType matches no case below, and that null is what the method
            // returns.
            ucItem nucItem = null;
            switch (newType)
            {
                // These uc-prefixed entries take only the parent, so any baseItem passed in is not
                // used for them.
                case "ucColor":
                    nucItem = new ucColor(newParent);
                    break;
                case "ucEditValue":
                    nucItem = new ucEditValue(newParent);
                    break;
                case "ucEditStepButton":
                    nucItem = new ucEditStepButton(newParent);
                    break;
                case "ucEditArtificialHorizon":
                    nucItem = new ucEditArtificialHorizon(newParent);
                    break;
                case "ucMoveUC":
                    nucItem = new ucMoveUC(newParent);
                    break;
                case "ucResizeUC":
                    nucItem = new ucResizeUC(newParent);
                    break;
                case "ucAddCC":
                    nucItem = new ucAddCC(newParent);
                    break;
                case "ucTimePlotPane":
                    nucItem = new ucTimePlotPane(newParent);
                    break;
                case "ucAddPlot":
                    // The "ucAddPlot" name has no class of its own: it builds a ucEditCustomWin
                    // and calls InitPlotForm on it before returning, so the caller receives the
                    // window already set up by that call.
                    nucItem = new ucEditCustomWin(newParent);
                    ((ucEditCustomWin)nucItem).InitPlotForm();
                    break;
                case "ucCustomForm":
                    nucItem = new ucCustomForm(newParent, baseItem);
                    break;
                // From here on each control is built from both the parent and baseItem, so
                // baseItem is expected to describe the item being created.
                case "ccItem":
                    nucItem = new ccItem(newParent, baseItem);
                    break;
                case "ccLabel":
                    nucItem = new ccLabel(newParent, baseItem);
                    break;
                case "ccLabelVar":
                    nucItem = new ccLabelVar(newParent, baseItem);
                    break;
                case "ccSingleVar":
                    nucItem = new ccSingleVar(newParent,baseItem );
                    break;
                case "ccSingleVarButtons":
                    nucItem = new ccSingleVarButtons(newParent, baseItem);
                    break;
                case "ccArtificialHorizon":
                    nucItem = new ccArtificialHorizon(newParent, baseItem);
                    break;
                case "ccStringVar":
                    nucItem = new ccStringVar(newParent, baseItem);
                    break;
                case "ccPanel":
                    nucItem = new ccPanel(newParent, baseItem);
                    break;
                case "ccPicturePanel":
                    nucItem = new ccPicturePanel(newParent, baseItem);
                    break;
                case "ccLayoutPanel":
                    nucItem = new ccLayoutPanel(newParent, baseItem);
                    break;
                case "ccGraph":
                    nucItem = new ccGraph(newParent, baseItem);
                    break;
                case "ccTimePlot":
                    nucItem = new ccTimePlot(newParent, baseItem);
                    break;
                case "ccStartMap":
                    nucItem = new ccStartMap(newParent, baseItem);
                    break;
                case "ccSplitPanel":
                    nucItem = new ccSplitPanel(newParent, baseItem);
                    break;
                case "ccListView":
                    nucItem = new ccListView(newParent, baseItem);
                    break;
            }
            return nucItem;
        }


        /// <summary>
        /// Same pattern as NewUC for elements drawn inside a graph control: every case passes both
        /// newParent and baseItem to the constructor.
        /// </summary>
        public override grItem NewGR(string newType, ccGraph newParent, VelnonorItem baseItem)
        {
            // Returned unchanged as null for any name not listed below.
            grItem ngrItem = null;
            switch (newType)
            {
                case "grValue":
                    ngrItem = new grValue(newParent, baseItem);
                    break;
                case "grPoint":
                    ngrItem = new grPoint(newParent, baseItem);
                    break;
                case "grLine":
                    ngrItem = new grLine(newParent, baseItem);
                    break;
                case "grAngle":
                    ngrItem = new grAngle(newParent, baseItem);
                    break;
                case "grArc":
                    ngrItem = new grArc(newParent, baseItem);
                    break;
                case "gr2PointLine":
                    ngrItem = new gr2PointLine(newParent, baseItem);
                    break;
                case "grNPointLine":
                    ngrItem = new grNPointLine(newParent, baseItem);
                    break;
                case "grBoat":
                    ngrItem = new grBoat(newParent, baseItem);
                    break;
                case "grTimePlotPane":
                    ngrItem = new grTimePlotPane(newParent, baseItem);
                    break;
            }
            return ngrItem;
        }

    }
}
