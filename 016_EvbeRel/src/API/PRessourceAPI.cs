/*
 * Builds an in-memory cache of labelled resources from six parameter tables, each entry carrying
 * an id, its source table, a message and an optional icon, then answers lookups and edits against
 * that cache. InitPRessources fills the shared static collection and must run before any lookup,
 * getter or setter, since they all read it and it is null until then. Lookups compare ids
 * case-insensitively, optionally filtered by source table. The setters change only the cached
 * entries and never write back to the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using System.IO;
using EvbeRel.Param;
using EvbeRel.ViewModels;

namespace EvbeRel.API
{
	public static class PRessourceAPI
	{
		#region Variables

		/// <summary>
		/// Shared cache filled once by InitPRessources; every query and setter reads this
		/// collection rather than the database.
		/// </summary>
		static IQueryable<PRessourceViewModel> PRessourceViewModels;

		#endregion // Variables

		#region Init

		/// <summary>
		/// Reads all six tables with one context; each row's message is resolved and its icon bytes
		/// decoded now, so later lookups need no database access.
		/// </summary>
		public static void InitPRessources()
		{
			using (paramsEntities e = new paramsEntities())
			{
				List<PRessourceViewModel> lToAdd = new List<PRessourceViewModel>();
				// Rows are materialised with ToList before Select so that Messages.getMessage and
				// getImage run in memory rather than inside the query.
				lToAdd.AddRange(e.PRessource.ToList().Select(w => new PRessourceViewModel()
				{
					Id = w.Id,
					Type = TypeRessource.PRessource,
					Message = Messages.getMessage(w.PMessage_Id, false),
					Icone = w.Icone != null ? PRessourceAPI.getImage(w.Icone) : null
				}).ToList());

				lToAdd.AddRange(e.PDicoTable.ToList().Select(w => new PRessourceViewModel()
				{
					Id = w.RefTable,
					Type = TypeRessource.PDicoTable,
					Message = Messages.getMessage(w.PMessage_Id, false),
					Icone = w.Icone != null ? PRessourceAPI.getImage(w.Icone) : null
				}).ToList());

				lToAdd.AddRange(e.PFenetre_PFenetre_Liste.ToList().Select(w => new PRessourceViewModel()
				{
					Id = w.Id,
					Type = TypeRessource.PFenetre_PFenetre_Liste,
					Message = Messages.getMessage(w.PMessage_Id, false),
					Icone = w.Icone != null ? PRessourceAPI.getImage(w.Icone) : null
				}).ToList());

				lToAdd.AddRange(e.POnglet_POnglet_Liste.ToList().Select(w => new PRessourceViewModel()
				{
					Id = w.Id,
					Type = TypeRessource.POnglet_POnglet_Liste,
					Message = Messages.getMessage(w.PMessage_Id, false),
					Icone = w.Icone != null ? PRessourceAPI.getImage(w.Icone) : null
				}).ToList());

				lToAdd.AddRange(e.PFenetre_PFenetre_Unique.ToList().Select(w => new PRessourceViewModel()
				{
					Id = w.Id,
					Type = TypeRessource.PFenetre_PFenetre_Unique,
					Message = Messages.getMessage(w.PMessage_Id, false),
					Icone = w.Icone != null ? PRessourceAPI.getImage(w.Icone) : null
				}).ToList());

				// This table's Id is converted with ToString, so its lookups match on the textual
				// form.
				lToAdd.AddRange(e.PMenuTabBouton.ToList().Select(w => new PRessourceViewModel()
				{
					Id = w.Id.ToString(),
					Type = TypeRessource.PMenuTabBouton,
					Message = Messages.getMessage(w.PMessage_Id, false),
					Icone = w.Icone != null ? PRessourceAPI.getImage(w.Icone) : null
				}).ToList());

				// Entries keep load order, PRessource first and PMenuTabBouton last, which decides
				// which one wins when the same id appears in several tables.
				PRessourceViewModels = lToAdd.AsQueryable();
			}
		}
		#endregion // Init


		#region queries
		
		public static PRessource getPRessource(string ressourceName)
		{
			using (paramsEntities e = new paramsEntities())
			{
				return e.PRessource.FirstOrDefault(w => w.Id == ressourceName);
			}
		}

		/// <summary>
		/// A null name returns an empty view model, while a name with no match returns null.
		/// </summary>
		public static PRessourceViewModel getRessource(string ressourceName, TypeRessource type)
		{
			if (ressourceName != null)
				return PRessourceViewModels.FirstOrDefault(w => w.Id.ToUpper() == ressourceName.ToUpper()
					&& w.Type == type);

			return new PRessourceViewModel();
		}

		/// <summary>
		/// Ignores the table, returning the first entry in load order with a matching id, for
		/// example a PRessource entry ahead of a PDicoTable entry with the same id.
		/// </summary>
		public static PRessourceViewModel getRessource(string ressourceName)
		{
			if (ressourceName != null)
				return PRessourceViewModels.FirstOrDefault(w => w.Id.ToUpper() == ressourceName.ToUpper());

			return new PRessourceViewModel();
		}

		public static BitmapImage getImage(string ressourceName)
		{
			return getRessource(ressourceName)?.Icone;
		}

		public static string getMessage(string ressourceName)
		{
			PRessourceViewModel r = getRessource(ressourceName);
			// Notwrited covers only a missing match; a null name yields the empty model's Message
			// instead.
			return r != null ? r.Message : Messages.Notwrited;
		}

		public static BitmapImage getImage(string ressourceName, TypeRessource type)
		{
			PRessourceViewModel r = getRessource(ressourceName, type);
			if (r != null)
				return r.Icone;
			return null;
		}

		public static string getMessage(string ressourceName, TypeRessource type)
		{
			PRessourceViewModel r = getRessource(ressourceName, type);
			if (r != null)
				return r.Message;
			return Messages.Notwrited;
		}
		#endregion // queries

		#region Setter

		/// <summary>
		/// Updates the cached entry in place, so later getters see the new icon; an unknown name
		/// changes nothing.
		/// </summary>
		public static void setImage(string ressourceName, TypeRessource type, BitmapImage image)
		{
			PRessourceViewModel r = getRessource(ressourceName, type);
			if (r != null)
				r.Icone = image;
		}

		public static void setMessage(string ressourceName, TypeRessource type, string message)
		{
			PRessourceViewModel r = getRessource(ressourceName, type);
			if (r != null)
				r.Message = message;
		}
		#endregion // Setter

		#region Helpers

		/// <summary>
		/// Decodes raw image bytes into a bitmap; null input gives null.
		/// </summary>
		public static BitmapImage getImage(byte[] image)
		{
			if (image != null)
			{
				MemoryStream stream = new MemoryStream(image);
				BitmapImage bmp = new BitmapImage();
				bmp.BeginInit();
				// The bitmap reads its pixels from this stream when EndInit is called.
				bmp.StreamSource = stream;
				bmp.EndInit();
				return bmp;
			}
			return null;
		}
		#endregion // Helpers
	}
}
