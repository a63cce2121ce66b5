/*
 * Base for view models built on MvvmLight's ObservableObject. It adds two RaisePropertyChanged
 * overloads that raise PropertyChanged through the base class, one by name and one by property
 * expression.
 */
using System;
using System.Linq.Expressions;
using GalaSoft.MvvmLight;

namespace StandardUtility.MVVM
{
   public abstract class ViewModelBase : ObservableObject
   {
      public ViewModelBase() : base()
      { }


      public virtual void RaisePropertyChanged<T>(String propertyName,
     T oldValue = default,T newValue = default)
      {
         // A null or empty name is rejected here rather than passed on to raise the event.
         if (string.IsNullOrEmpty(propertyName))
         {
            throw new ArgumentException(
          "This method cannot be called with an empty string",
          nameof(propertyName));
         }

         base.RaisePropertyChanged(propertyName);

      }

      public virtual void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression,
      T oldValue, T newValue, bool broadcast)
      {
         base.RaisePropertyChanged(propertyExpression);
      }


   }
}
