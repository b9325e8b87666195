/*
 * Holds one tag read; the readers set only Code, so the other fields keep their defaults.
 */
using System;

namespace BelriRen
{
	public class Tag
	{
		public string Code { get; set; } = "";
		public int nbLectures { get; set; } = 0;
		public DateTime dateHeurePremiereLecture { get; set; } = DateTime.Now;
		public DateTime dateHeureDerniereLecture { get; set; } = DateTime.Now;
	}
}
