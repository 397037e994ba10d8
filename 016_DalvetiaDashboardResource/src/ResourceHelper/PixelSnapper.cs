/*
 * Shifts its single child by a fraction of a unit so that the child's top-left corner sits on a
 * whole coordinate of the root visual. MeasureOverride floors the child's desired size. A
 * LayoutUpdated handler attached in the constructor then measures the child's offset from the root
 * and cancels the fractional part with a TranslateTransform set as the child's RenderTransform.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dalvetia.Dashboard.Resource.ResourceHelper
{
   public class PixelSnapper : Decorator
   {
      static readonly Point _zero = new Point(0, 0);

       private TranslateTransform _transform;

       public PixelSnapper()
       {
           LayoutUpdated += PixelSnapper_LayoutUpdated;
       }

       protected override Size MeasureOverride(Size constraint)
       {
           if (Child != null)
           {
               Child.Measure(constraint);
               Size size = Child.DesiredSize;
               // Drops fractional sizes, so a child wanting 100.7 by 20.3 reports 100 by 20.
               return new Size(Math.Floor(size.Width), Math.Floor(Child.DesiredSize.Height));
           }
           return base.MeasureOverride(constraint);
       }

       void PixelSnapper_LayoutUpdated(object sender, EventArgs e)
       {
           try
           {
               // Detaches first so the correction runs once; it is re-attached below only while no
               // PresentationSource exists yet.
               LayoutUpdated -= PixelSnapper_LayoutUpdated;
               if (Child == null)
               {
                   return;
               }
               if (_transform != null)
               {
                   // Clears any earlier shift so that the offset measured next is the child's
                   // untransformed position.
                   _transform.X = 0;
                   _transform.Y = 0;
               }

               PresentationSource result = PresentationSource.FromVisual(this);
               if (result != null)
               {
                   MatrixTransform m = Child.TransformToVisual(result.RootVisual) as MatrixTransform;
                   Point currentPixelOffset = m.Matrix.Transform(_zero);
                   // Math.Round defaults to rounding midpoints to even: an offset of 10.4 gives x
                   // = -0.4, 10.6 gives 0.4, and 10.5 gives -0.5.
                   double x = Math.Round(currentPixelOffset.X) - currentPixelOffset.X;
                   double y = Math.Round(currentPixelOffset.Y) - currentPixelOffset.Y;

                   if (x != 0 || y != 0)
                   {
                       if (_transform == null)
                       {
                           _transform = new TranslateTransform();
                           Child.RenderTransform = _transform;
                       }
                       if (x != 0)
                       {
                           _transform.X = x;
                       }
                       if (y != 0)
                       {
                           _transform.Y = y;
                       }
                   }
               }
               else
               {
                   LayoutUpdated += PixelSnapper_LayoutUpdated;
               }
           }
           catch (Exception)
           {
           }
       }
   }
}
