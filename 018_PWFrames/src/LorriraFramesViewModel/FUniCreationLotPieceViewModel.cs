/*
 * Backs a dialog that collects a designation, a piece date, a start/end period and a set of
 * FGTiers, then closes its window with OK or Cancel. When the start or end item changes, it
 * gathers the FGTiers ids found on FHPesees and FHApport records in the period that are neither
 * cancelled nor locked. It then loads the matching FGTiers whose settlement type is 2, 3 or null
 * and rebuilds the checkbox list, keeping earlier choices. Validation re-reads all three dates and
 * fills listFGTiers with either every eligible FGTiers or only the checked ones; the caller reads
 * that list, the dates and Result after the window closes. The trolley classes at the end hold
 * display rows and a per-row change event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using EvbeRel.ENUMS;
using EvbeRel.MVVM;
using EvbeRel.Work;
using EvbeRel.ViewModels;

namespace PW.Frames.LorriraFramesViewModel
{
	public class FUniCreationLotPieceViewModel : Notify
	{
		/// <summary>
		/// Annuler sets Cancel, and Valider sets OK only after validation passes; until then this
		/// keeps its default value.
		/// </summary>
		public MessageBoxResult Result;
		private ICommand _Valider;
		private ICommand _Annuler;

		public ICommand Valider { get => _Valider; set => _Valider = value; }
		public ICommand Annuler { get => _Annuler; set => _Annuler = value; }

		private PRessourceViewModel _BPValider;
		public PRessourceViewModel BPValider { get => _BPValider; set => _BPValider = value; }

		private PRessourceViewModel _BPAnnuler;
		public PRessourceViewModel BPAnnuler { get => _BPAnnuler; set => _BPAnnuler = value; }

		private PRessourceViewModel _TitreFenetre = EvbeRel.API.PRessourceAPI.getRessource("FHLotPiece", TypeRessource.PRessource);
		public PRessourceViewModel TitreFenetre { get => _TitreFenetre; set => _TitreFenetre = value; }

		private string _Designation;
		public string Designation
		{
			get => _Designation;
			set
			{
				_Designation = value;
				Raise("Designation");
			}
		}

		private PW.Api.EditItemT<FHPiece> _ItemDatePiece;
		public PW.Api.EditItemT<FHPiece> ItemDatePiece
		{
			get => _ItemDatePiece;
			set
			{
				_ItemDatePiece = value;
				Raise("ItemDatePiece");
			}
		}

		/// <summary>
		/// Starts at today, but it is only refreshed from ItemDatePiece inside ValidationDonnees,
		/// so user edits show here only after validation.
		/// </summary>
		public DateTime? DatePiece { get; private set; }

		private PW.Api.EditItemT<FHPiece> _ItemDateDebut;
		public PW.Api.EditItemT<FHPiece> ItemDateDebut
		{
			get => _ItemDateDebut;
			set
			{
				_ItemDateDebut = value;
				Raise("ItemDateDebut");
			}
		}

		public DateTime? DateDebut { get; private set; }

		private PW.Api.EditItemT<FHPiece> _ItemDateFin;
		public PW.Api.EditItemT<FHPiece> ItemDateFin
		{
			get => _ItemDateFin;
			set
			{
				_ItemDateFin = value;
				Raise("ItemDateFin");
			}
		}

		/// <summary>
		/// After a period change or a validation this holds the end value plus one day minus one
		/// second, so a midnight value covers the whole chosen day.
		/// </summary>
		public DateTime? DateFin { get; private set; }


		/// <summary>
		/// Setting this field directly skips the visibility update and notifications that the
		/// TousLesTiers setter performs.
		/// </summary>
		public bool _TousLesTiers = true;

		public bool TousLesTiers
		{
			get => _TousLesTiers;
			set
			{
				_TousLesTiers = value;
				// With all FGTiers chosen the per-item list is hidden; unchecking shows it so the
				// user can pick.
				if (_TousLesTiers)
					listFGTiersVisibility = Visibility.Hidden;
				else
					listFGTiersVisibility = Visibility.Visible;
				Raise("TousLesTiers");
				Raise("listFGTiersVisibility");
			}
		}

		/// <summary>
		/// Starts Hidden to match the default of true for _TousLesTiers.
		/// </summary>
		public Visibility listFGTiersVisibility { get; private set; } = Visibility.Hidden;

		private List<SelectionTiers> _listSelectionTiers = new List<SelectionTiers>();
		public List<SelectionTiers> listSelectionTiers
		{
			get => _listSelectionTiers;
			set
			{
				_listSelectionTiers = value;
				Raise("listSelectionTiers");
			}
		}

		public List<FGTiers> _listFGTiers = new List<FGTiers>();
		public List<FGTiers> listFGTiers
		{
			get => _listFGTiers;
			set
			{
				_listFGTiers = value;
				Raise("listFGTiers");
			}
		}


		// Messages
		public static string DesignationLib { get; set; } = EvbeRel.API.Messages.getMessage(11003, false);
		public static string IdLib { get; set; } = EvbeRel.API.Messages.getMessage(11001, false);
		public static string TypeLib { get; set; } = EvbeRel.API.Messages.getMessage(11699, false);
		public static string NumeroLib { get; set; } = EvbeRel.API.Messages.getMessage(11644, false);
		public static string DatePieceLib { get; set; } = EvbeRel.API.Messages.getMessage(11677, false);
		public static string DateDebutLib { get; set; } = EvbeRel.API.Messages.getMessage(11688, false);
		public static string DateFinLib { get; set; } = EvbeRel.API.Messages.getMessage(11689, false);
		public static string messageErreurDate { get; set; } = EvbeRel.API.Messages.getMessage(24082, false);
		public static string messageErreurDesignation { get; set; } = EvbeRel.API.Messages.getMessage(24083, false);


		public FUniCreationLotPieceViewModel()
		{
			BPValider = EvbeRel.API.PRessourceAPI.getRessource("BPValider", TypeRessource.PRessource);
			BPAnnuler = EvbeRel.API.PRessourceAPI.getRessource("BPAnnuler", TypeRessource.PRessource);

			DatePiece = DateTime.Today;

			// DateDebut and DateFin are still null here, so the period items start empty and no
			// FGTiers list is built until the user fills both.
			ItemDatePiece = new PW.Api.EditItemT<FHPiece>("DatePiece", DatePiece, false, "DatePieceItem");
			ItemDateDebut = new PW.Api.EditItemT<FHPiece>("DateDebut", DateDebut, false, "DateDebutItem");
			ItemDateFin = new PW.Api.EditItemT<FHPiece>("DateFin", DateFin, false, "DateFinItem");

			// Only the period items trigger a reload; changing the piece date does not affect the
			// FGTiers list.
			ItemDateDebut.OnValueChange += ItemPeriode_OnValueChange;
			ItemDateFin.OnValueChange += ItemPeriode_OnValueChange;

			// The command parameter is expected to be the window; if it is not, only Result
			// changes and nothing closes.
			Annuler = new BasicCommand((object w) =>
			{
				Result = MessageBoxResult.Cancel;
				if (w is Window)
				{
					(w as Window).DialogResult = false;
					(w as Window).Close();
				}
			});

			Valider = new BasicCommand((object w) =>
			{
				// On failure an error popup has already been shown and the window stays open for
				// correction.
				if (ValidationDonnees())
				{
					Result = MessageBoxResult.OK;
					// Fermeture de la fenetre
					if (w is Window)
					{
						(w as Window).DialogResult = true;
						(w as Window).Close();
					}
				}
			});
		}		
		
		private void ItemPeriode_OnValueChange(string propertyName, object value)
		{
			try
			{
				DateDebut = ItemDateDebut.getValue() as DateTime?;
				DateFin = ItemDateFin.getValue() as DateTime?;

			// With either bound missing nothing is reloaded, so the previous list stays on screen.
			if (DateDebut != null && DateFin != null)
				{
					DateFin = DateFin.Value.AddDays(1).AddSeconds(-1);

					// Verrou != true also keeps records whose Verrou is null, while Annule must be
					// exactly false.
					List<string> listeTiersPeseesId = EvbeRel.Repositories.Repo<workEntities, FHPesees>.findElements(w => w.DateHeure >= DateDebut && w.DateHeure <= DateFin && w.Annule == false && w.Verrou != true).Select(x => x.FGTiers_Id).Distinct().ToList();
					List<string> listeTiersApportsId = EvbeRel.Repositories.Repo<workEntities, FHApport>.findElements(w => w.DateHeure >= DateDebut && w.DateHeure <= DateFin && w.Annule == false && w.Verrou != true).Select(x => x.FGTiers_Id).Distinct().ToList();
					// A FGTiers qualifies if it appears on either record kind, and only with
					// settlement type 2, 3 or none.
					listFGTiers = EvbeRel.Repositories.Repo<workEntities, FGTiers>.findElementsEnd(w => (listeTiersPeseesId.Contains(w.Id) || listeTiersApportsId.Contains(w.Id)) && (w.ConditionsReglementType == 2 || w.ConditionsReglementType == 3 || w.ConditionsReglementType == null));
					List<SelectionTiers> newListSelectionTiers = new List<SelectionTiers>();

					foreach (FGTiers item in listFGTiers)
					{
						// New FGTiers default to selected, FGTiers already listed keep the user's
						// choice, and FGTiers no longer in the period drop out.
						Boolean oldSelectionValue = true;
						var elementSelectionExistant = listSelectionTiers.FirstOrDefault(w => w.Id == item.Id);
						if (elementSelectionExistant != null)
							oldSelectionValue = elementSelectionExistant.Selection;

						newListSelectionTiers.Add(new SelectionTiers { Id = item.Id, Designation = item.Designation, Selection = oldSelectionValue });
					}
					// Assigning a new list rather than editing the old one makes the setter raise
					// the change notification for the view.
					listSelectionTiers = newListSelectionTiers;
				}
			}
			catch (Exception)
			{ }
		}

		/// <summary>
		/// Returns true only when the designation is non-empty and all three dates are set;
		/// otherwise it shows the matching error popup and returns false.
		/// </summary>
		public Boolean ValidationDonnees()
		{
			// The designation is checked first, so a missing designation reports its own error
			// even when dates are also missing.
			if (Designation != null && Designation.Length > 0)
			{
				DatePiece = ItemDatePiece.getValue() as DateTime?;
				DateDebut = ItemDateDebut.getValue() as DateTime?;
				DateFin = ItemDateFin.getValue() as DateTime?;
				if (DatePiece != null && DateDebut != null && DateFin != null)
				{
					DateFin = DateFin.Value.AddDays(1).AddSeconds(-1);

					// Re-queries the database rather than reusing listSelectionTiers, so the
					// result does not depend on whether the period event already ran.
					if (TousLesTiers)
					{
						List<string> listeTiersPeseesId = EvbeRel.Repositories.Repo<workEntities, FHPesees>.findElements(w => w.DateHeure >= DateDebut && w.DateHeure <= DateFin && w.Annule == false && w.Verrou != true).Select(x => x.FGTiers_Id).Distinct().ToList();
						List<string> listeTiersApportsId = EvbeRel.Repositories.Repo<workEntities, FHApport>.findElements(w => w.DateHeure >= DateDebut && w.DateHeure <= DateFin && w.Annule == false && w.Verrou != true).Select(x => x.FGTiers_Id).Distinct().ToList();

						listFGTiers = EvbeRel.Repositories.Repo<workEntities, FGTiers>.findElementsEnd(w => (listeTiersPeseesId.Contains(w.Id) || listeTiersApportsId.Contains(w.Id)) && (w.ConditionsReglementType == 2 || w.ConditionsReglementType == 3 || w.ConditionsReglementType == null));
					}
					else
					{
						// Only checked rows count; with none checked listFGTiers ends up empty and
						// validation still succeeds.
						List<string> listeTiersId = listSelectionTiers.Where(y => y.Selection).Select(z => z.Id).ToList();
						listFGTiers = EvbeRel.Repositories.Repo<workEntities, FGTiers>.findElementsEnd(w => listeTiersId.Contains(w.Id));
					}
				}
				else
				{
					EvbeRel.API.PopupApi.ShowModal(PopupType.Erreur,
						false, EvbeRel.API.Messages.getMessage(30148, false), messageErreurDate,
					PopupSize.Middle,
						false, null, false);
					return false;
				}
			}
			else
			{
				EvbeRel.API.PopupApi.ShowModal(PopupType.Erreur,
					false, EvbeRel.API.Messages.getMessage(30148, false), messageErreurDesignation,
					PopupSize.Middle,
					false, null, false);
				return false;
			}	
			
			return true;
		}
	}
	/// <summary>
	/// One checkbox row of the FGTiers picker; Id is the match key used when rebuilding the list.
	/// </summary>
	public class SelectionTiers : Notify		
	{
		private string _Id;
		public string Id
		{
			get => _Id;
			set
			{
				_Id = value;
				Raise("Id");
			}
		}

		private string _Designation;
		public string Designation
		{
			get => _Designation;
			set
			{
				_Designation = value;
				Raise("Designation");
			}
		}

		private bool _Selection;
		public bool Selection
		{
			get => _Selection;
			set
			{
				_Selection = value;
				Raise("Selection");
			}
		}
	}
	/// <summary>
	/// Holds trolley rows for display along with the two label strings.
	/// </summary>
	public class PeseeChariotViewModel : Notify
	{
		private List<EvbeRel.Work.FGChariot> _fGChariots = new List<EvbeRel.Work.FGChariot>();
		public List<EvbeRel.Work.FGChariot> fGChariots { get => _fGChariots; set => _fGChariots = value; }

		private List<ItemPeseeChariot> _ItemList = new List<ItemPeseeChariot>();
		public List<ItemPeseeChariot> ItemList
		{
			get => _ItemList;
			set
			{
				_ItemList = value;
				Raise("ItemList");
			}
		}

		private EvbeRel.MVVM.BasicCommand _ClickCommand;
		public EvbeRel.MVVM.BasicCommand ClickCommand
		{
			get => _ClickCommand;
			set
			{
				_ClickCommand = value;
				Raise("ClickCommand");
			}
		}

		private int _Lines;
		public int Lines
		{
			get => _Lines;
			set
			{
				_Lines = value;
				Raise("Lines");
			}
		}

		public static String Pesee1Lib { get; set; } = EvbeRel.API.Messages.getMessage(21006, false);
		public static String Pesee2Lib { get; set; } = EvbeRel.API.Messages.getMessage(21007, false);

		/// <summary>
		/// The click command is created with an empty action, so invoking it has no effect.
		/// </summary>
		public PeseeChariotViewModel()
		{
			ClickCommand = new BasicCommand((object w) =>
			{
			});
		}
	}
	/// <summary>
	/// A single trolley row whose two counters fire OnValueChange so an owner can recompute totals.
	/// </summary>
	public class ItemPeseeChariot : EvbeRel.MVVM.Notify
	{
		public delegate void ValueChangeDelegate();
		public event ValueChangeDelegate OnValueChange;

		private EvbeRel.Work.FGChariot _FGChariot;
		public EvbeRel.Work.FGChariot FGChariot
		{
			get => _FGChariot;
			set => _FGChariot = value;
		}

		/// <summary>
		/// For example, Id "C1" with Tare 12.5 gives "C1 (12.5 kg)" and a null Tare gives "C1 (0
		/// kg)"; without a trolley the Label is shown instead.
		/// </summary>
		public String ChariotIdAvecTare
		{
			get
			{
				if (FGChariot != null)
					return FGChariot.Id + " (" + (FGChariot.Tare != null ? FGChariot.Tare.Value.ToString("0.##") : "0")  + " kg)";
				else
					return Label;
			}
			// The setter does nothing, so assigning has no effect and no notification is raised
			// when FGChariot or Label changes.
			private set { }
		}

		private string _Label;
		public string Label
		{
			get => _Label;
			set => _Label = value;
		}

		/// <summary>
		/// The setter raises OnValueChange instead of Raise, so bindings are not notified by this
		/// property.
		/// </summary>
		private int? _IntEnChar;
		public int? IntEnChar
		{
			get => _IntEnChar;
			set
			{
				_IntEnChar = value;
				OnValueChange?.Invoke();
			}
		}
		/// <summary>
		/// Works like IntEnChar: each assignment, even of the same value, fires OnValueChange.
		/// </summary>
		private int? _IntSoChar;
		public int? IntSoChar
		{
			get => _IntSoChar;
			set
			{
				_IntSoChar = value;
				OnValueChange?.Invoke();
			}
		}
	}
}
