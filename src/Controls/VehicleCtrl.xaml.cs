/*
 * Keeps two adorner overlays on this control in step with the Vehicle it shows: a selection mark
 * while IsSelected is true and an InfoWindow while ShowInfoWindow is true. On load the vehicle is
 * taken from DataContext, its PropertyChanged is subscribed, and both overlays are matched to the
 * current flags. After that, the PropertyChanged handler adds or removes them as the flags change,
 * and unload unsubscribes. Clicking the check box publishes a SelectedVehicleMessage rather than
 * changing the vehicle.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;

using EvdaVo;
using EvdaVo.Models;
using EvdaVo.Adorners;
using Caliburn.Micro;

namespace Controls
{
	public partial class VehicleCtrl : UserControl
	{
		Vehicle _vehicle = null;
		public VehicleCtrl()
		{
			this.InitializeComponent();
			this.Loaded +=new RoutedEventHandler(VehicleCtrl_Loaded);
			this.Unloaded += new RoutedEventHandler(VehicleCtrl_Unloaded);
		}
		/// <summary>
		/// Pairs with the subscription made on each load, so the vehicle's event stops reaching a
		/// control that has left the tree and the vehicle no longer holds a reference to it.
		/// </summary>
		void VehicleCtrl_Unloaded(object sender, RoutedEventArgs e)
		{
			if (_vehicle != null)
			{
				_vehicle.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(_vehicle_PropertyChanged);
			}
		}

		void VehicleCtrl_Loaded(object sender, RoutedEventArgs e)
		{
			// The vehicle is read from DataContext only on the first load; later loads reuse it
			// even if DataContext has changed since.
			if (_vehicle == null)
			{
				_vehicle = DataContext as Vehicle;
			}
			if (_vehicle != null)
			{
				_vehicle.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(_vehicle_PropertyChanged);
			}
			else 
			{
				return;
			}

			var layer = AdornerLayer.GetAdornerLayer(this);
			if (layer == null)
			{
				return;
			}

			// Reloading keeps an existing adorner the vehicle still has, so the check stops a second
			// overlay being added, and removes one it lost while unloaded (no PropertyChanged reached it).
			var adorner = layer.GetAdorners(this) == null ? null : layer.GetAdorners(this).FirstOrDefault(
				    a =>  a is SelectedAdorner);
			if (_vehicle.IsSelected && adorner == null)
			{
					
					layer.Add(new SelectedAdorner(this, new Selected()));
			}
			else if (!_vehicle.IsSelected && adorner != null)
				layer.Remove(adorner);
			
			adorner = layer.GetAdorners(this) == null ? null : layer.GetAdorners(this).FirstOrDefault(
			    a =>  a is InfoWindowAdorner);
			if (_vehicle.ShowInfoWindow && adorner == null)
			{
				layer.Add(new InfoWindowAdorner(this, new InfoWindow(_vehicle)));	
			}
			else if (!_vehicle.ShowInfoWindow && adorner != null)
				layer.Remove(adorner);
		}
		
		void _vehicle_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsSelected")
			{
				var layer = AdornerLayer.GetAdornerLayer(this);
				if (layer == null)
				{
					return;
				}
				if (_vehicle.IsSelected)
				{
					layer.Add(new SelectedAdorner(this, new Selected()));
				}
				else
				{
					var adorner = layer.GetAdorners(this) == null ? null : layer.GetAdorners(this).FirstOrDefault(
				    	a =>  a is SelectedAdorner);
					if (adorner != null)
					{
						layer.Remove(adorner);
					}	
				}
			}
			if (e.PropertyName == "ShowInfoWindow")
			{
				var layer = AdornerLayer.GetAdornerLayer(this);
				if (layer == null)
				{
					return;
				}

				// The info window is always removed and, if still wanted, rebuilt, so each
				// notification creates a fresh InfoWindow for the vehicle.
				var adorner = layer.GetAdorners(this) == null ? null : layer.GetAdorners(this).FirstOrDefault(
				    a =>  a is InfoWindowAdorner);
				if (adorner != null)
				{
					layer.Remove(adorner);
				}
				
				if (!_vehicle.ShowInfoWindow)
				{
					return;
				}
				
				layer.Add(new InfoWindowAdorner(this, new InfoWindow(_vehicle)));
			}
		}

		/// <summary>
		/// This method does not set IsSelected itself; it publishes a SelectedVehicleMessage
		/// through the IEventAggregator resolved from Caliburn.Micro's IoC, and publishes nothing
		/// when the vehicle is already selected.
		/// </summary>
		private void CheckBox_Click(object sender, RoutedEventArgs e)
		{
			if (!_vehicle.IsSelected)
			{
				var ea = Caliburn.Micro.IoC.Get<IEventAggregator>();
				ea.Publish(new SelectedVehicleMessage(_vehicle));
			}
		}

	}
}
