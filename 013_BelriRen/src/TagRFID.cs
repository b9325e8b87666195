/*
 * Base class for reader devices: the constructor sets the device type and opens a log per Id.
 * Subclasses append read tags to listeTags from their own tasks, and the public methods let
 * callers count, search, read and clear that list.
 */
using NorreVel;
using RalroTix;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelriRen
{
	public abstract class TagRFID : Peripherique
	{
		protected FichierLog fLog = null;

		protected List<Tag> listeTags = new List<Tag>();

		public TagRFID(int Id, string Libelle, Liaison Liaison, int NoStation, bool Actif)
			: base(Id, Libelle, Liaison, NoStation, Actif)
		{
			this.TypePeripherique = ETypePeripherique.TagRFID_RecepteurTelecommande;
			this.fLog = new FichierLog(Id);
		}

		public int Count()
		{
			if (this.listeTags != null)
			{
				return this.listeTags.Count();
			}
			return 0;
		}

		public Tag FirstOrDefault()
		{
			if (this.listeTags != null)
			{
				if (this.listeTags.Count() > 0)
					return this.listeTags.FirstOrDefault();
			}
			return null;
		}

		public Tag LastOrDefault()
		{
			if (this.listeTags != null)
			{
				if (this.listeTags.Count() > 0)
					return this.listeTags.LastOrDefault();
			}
			return null;
		}

		public Tag FirstOrDefault(Func<Tag, bool> Predicate)
		{
			if (this.listeTags != null)
			{
				if (this.listeTags.Count() > 0)
					return this.listeTags.FirstOrDefault(Predicate);
			}
			return null;
		}

		public IEnumerable<Tag> Where(Func<Tag, bool> Predicate)
		{
			if (this.listeTags != null)
			{
				return this.listeTags.Where(Predicate);
			}
			return null;
		}

		/// <summary>
		/// Returns the live list itself, so changes made by callers affect later calls; Where
		/// likewise enumerates the live list lazily.
		/// </summary>
		public List<Tag> ToList()
		{
			if (this.listeTags != null)
			{
				return this.listeTags;
			}
			return null;
		}

		public void Clear()
		{
			if (this.listeTags != null)
			{
				this.listeTags.Clear();
			}
		}

		/// <summary>
		/// Writes to the file only when logging is enabled but always echoes to the console. Any
		/// exception is swallowed, so logging never stops a read loop.
		/// </summary>
		protected void ecrireLog(string mess1, string mess2 = "")
		{
			try
			{
				if (this.fLog != null)
				{
					this.fLog.EcrireMessageFichierLog(mess1, mess2);
				}
				System.Console.WriteLine(mess1 + " - " + mess2);
			}
			catch (Exception)
			{ }
		}
	}
}
