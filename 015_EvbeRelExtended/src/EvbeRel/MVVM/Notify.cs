using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace EvbeRel.MVVM {
	/// <summary>
	/// Base des modèles de vue : signale le changement d'une propriété (PropertyChanged)
	/// </summary>
	public class Notify : INotifyPropertyChanged {
		public event PropertyChangedEventHandler PropertyChanged;

		public void Raise(string propertyName) {
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		public void Raise<T>(Expression<Func<T>> property) {
			Raise(((MemberExpression)property.Body).Member.Name);
		}
	}
}
