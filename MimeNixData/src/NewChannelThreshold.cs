/*
 * Carries a channel's four limits (relative and absolute, each with a maximum and a minimum) as
 * bindable floats, and converts them to and from the ChannelThreshold_t struct. On the class side,
 * each property assignment notifies bound views. The extension methods copy the four values field
 * by field, so thresholds can pass between code that uses the struct and code that uses the
 * bindable class.
 */
using GalaSoft.MvvmLight;
using static ObmeZo.FileUtility;

namespace MimeNix.Data
{
    public class NewChannelThreshold : ObservableObject
    {
        /// <summary>
        /// All four limits start at zero, so a new instance converts to a struct whose four fields
        /// are zero.
        /// </summary>
        private float f32RelativeThresholdMax = 0.0f;
        private float f32AbsoluteThresholdMax = 0.0f;
        private float f32RelativeThresholdMin = 0.0f;
        private float f32AbsoluteThresholdMin = 0.0f;

        public float F32RelativeThresholdMax
        {
            get => f32RelativeThresholdMax;
            set
            {
                // This setter, like each setter in the document, raises the notification on every
                // assignment, even one that writes the same value back.
                f32RelativeThresholdMax = value;
                RaisePropertyChanged("F32RelativeThresholdMax");
            }
               
        }
        public float F32AbsoluteThresholdMax
        {
            get => f32AbsoluteThresholdMax;
            set
            {
                f32AbsoluteThresholdMax = value;
                RaisePropertyChanged("F32AbsoluteThresholdMax");
            }
        }
        public float F32RelativeThresholdMin
        {
            get => f32RelativeThresholdMin;
            set
            {
                f32RelativeThresholdMin = value;
                RaisePropertyChanged("F32RelativeThresholdMin");
            }
        }
        public float F32AbsoluteThresholdMin
        {
            get => f32AbsoluteThresholdMin;
            set
            {
                f32AbsoluteThresholdMin = value;
                RaisePropertyChanged("F32AbsoluteThresholdMin");
            }
        }
    }

    public static class NewChannelThresholdExpand
    {
        /// <summary>
        /// Builds a fresh struct, so later edits to the struct do not reach classValue; a null
        /// classValue throws on the first property read.
        /// </summary>
        public static ChannelThreshold_t GetStruct(this NewChannelThreshold classValue)
        {
            ChannelThreshold_t struc = new ChannelThreshold_t();
            
            struc.f32AbsoluteThresholdMax = classValue.F32AbsoluteThresholdMax;
            struc.f32AbsoluteThresholdMin = classValue.F32AbsoluteThresholdMin;
            struc.f32RelativeThresholdMax = classValue.F32RelativeThresholdMax;
            struc.f32RelativeThresholdMin = classValue.F32RelativeThresholdMin;
            
            return struc;
        }

        /// <summary>
        /// Assigns through the properties, so each of the four setters raises a change notification
        /// on the new object before any view can subscribe to it.
        /// </summary>
        public static NewChannelThreshold GetClass(this ChannelThreshold_t structValue)
        {
            NewChannelThreshold clas = new NewChannelThreshold();



            clas.F32AbsoluteThresholdMax = structValue.f32AbsoluteThresholdMax;
            clas.F32AbsoluteThresholdMin = structValue.f32AbsoluteThresholdMin;
            clas.F32RelativeThresholdMax = structValue.f32RelativeThresholdMax;
            clas.F32RelativeThresholdMin = structValue.f32RelativeThresholdMin;

            return clas;
        }

    }
}
