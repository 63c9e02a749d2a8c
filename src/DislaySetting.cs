/*
 * Holds the curve style list for the display settings dialog: the constructor builds one item
 * captioned "X-Y曲线", and the count is set to 1 to match that array.
 */
namespace OBDATEC
{
    public class DislaySetting
    {
        private CurveStyleItem[] _curveStyleItems = null;
        private int _curveStyleItemCount = 1;

        public DislaySetting()
        {
            InitilizedCurveStyle();
        }

        private void InitilizedCurveStyle()
        {
            _curveStyleItems = new CurveStyleItem[] {
                new CurveStyleItem
                {
                    sLabelContent = "X-Y曲线"
                }};
            _curveStyleItemCount = 1;
        }

        public CurveStyleItem[] CurveStyleItems
        {
            get { return _curveStyleItems; }
        }

        public int CurveStyleItemCount
        {
            get { return _curveStyleItemCount; }
        }
    }
}
