/*
 * Three cascading combo boxes pick a vehicle type by brand, series and model from
 * VehicleTypeManager and expose its id as SelectedTypeId. Choosing a brand loads its series and
 * selects the first, which loads that series' models and selects the first, which writes the
 * matching type id. Setting SelectedTypeId from outside goes the other way and selects the type's
 * three entries.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using AlreTraServiceSystem.DomainModel;

using Telerik.Windows.Controls;

namespace Controls
{
	public partial class VehicleTypeCombobox : UserControl
	{
		public static readonly DependencyProperty IsReadOnlyProperty =
        DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(VehicleTypeCombobox), new PropertyMetadata(false));
		public bool IsReadOnly
		{
			get { return (bool)GetValue(IsReadOnlyProperty); }
			set { SetValue(IsReadOnlyProperty, value); }
		}

		public static readonly DependencyProperty SelectedTypeIdProperty =
		DependencyProperty.Register("SelectedTypeId", typeof(int), typeof(VehicleTypeCombobox), new PropertyMetadata(0, onPropertyChanged));

		public int SelectedTypeId
		{
			get { return (int)GetValue(SelectedTypeIdProperty); }
			set { SetValue(SelectedTypeIdProperty, value); }
		}
		/// <summary>
		/// Pushes the type's brand, series and model into the three lists; setting the brand starts
		/// the cascade below. An id with no type (0 while no vehicle is selected) changes nothing.
		/// </summary>
		private static void onPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var c = d as VehicleTypeCombobox;
			var vehicleType = VehicleTypeManager.Instance.GetVehicleType((int)e.NewValue);
			if (vehicleType == null) return;
			// Setting the brand first runs the cascade, which picks index 0 of the series and
			// model lists; the next two lines then replace those defaults with the type's own
			// series and model.
			c.brand.SelectedItem =  vehicleType.Brand;
        	c.serial.SelectedItem = vehicleType.Serial;
			c.model.SelectedItem = vehicleType.Model;
		}

		public VehicleTypeCombobox()
		{
			this.InitializeComponent();
			
			this.brand.ItemsSource = VehicleTypeManager.Instance.GetBrandList().OrderBy(b => b);
			this.brand.SelectionChanged += brand_SelectionChanged;
		}

		void brand_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (this.brand.SelectedValue == null)
			{
				return;
			}
			string brand = e.AddedItems[0].ToString();
			// The handler is detached while the list is replaced, so the selection change caused
			// by swapping ItemsSource does not reach serial_SelectionChanged, which reads
			// AddedItems[0].
			this.serial.SelectionChanged -= serial_SelectionChanged;
			this.serial.ItemsSource = VehicleTypeManager.Instance.GetSerialList(brand).OrderBy(s => s);
			this.serial.SelectionChanged += serial_SelectionChanged;
			
			this.serial.SelectedIndex = 0;
		}

		void serial_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			string brand = this.brand.SelectedValue.ToString();
			string serial = e.AddedItems[0].ToString();
			this.model.SelectionChanged -= model_SelectionChanged;
			// Models are sorted descending, unlike brands and series, so index 0 is the model that
			// comes last in string order.
			this.model.ItemsSource = VehicleTypeManager.Instance.GetModelList(brand, serial).OrderByDescending(m => m);
			this.model.SelectionChanged += model_SelectionChanged;
			this.model.SelectedIndex = 0;
		}

		void model_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			string brand = this.brand.SelectedValue.ToString();
			string serial = this.serial.SelectedValue.ToString();
			string model = e.AddedItems[0].ToString();
			this.SelectedTypeId = VehicleTypeManager.Instance.GetVehicleType(brand, serial, model).VehicleTypeId;
		}
	}
}
