/*
 * Drives a module of 16 digital inputs and 16 outputs through the inherited Liaison, mapping
 * channel numbers 1 to 16 onto the bits of a two-byte block. Each direct read or write starts with
 * Liaison.lire of two bytes from a fixed address. Output changes modify bits in that buffer and
 * send the whole buffer back with Liaison.ecrire, so untouched channels keep their current state.
 * A cyclic input read also starts a background poll, and its last result is kept in a per-channel
 * cache that later non-initial calls return.
 */
using NorreVel;
using RalroTix;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelneTec
{
    /// <summary>
    /// Every method that calls Liaison itself returns the same statuses. It gives
    /// FonctionIndisponible when Liaison is null or the read reports a count other than two. It
    /// gives ErreurCommunication when lire or ecrire returns false, and FonctionReussie otherwise.
    /// </summary>
    public class ioLogik : ModuleES
    {
        /// <summary>
        /// Address of the input block. The setter keeps the current array unless the new value is a
        /// non-null array of exactly two bytes; anything else is ignored without error. The getter
        /// hands out the stored array itself, so writing to its elements changes the address used
        /// by later reads, which the constructor does.
        /// </summary>
        public byte[] adresseEntrees
        {
            get
            {
                return _adresseEntrees;
            }
            set
            {
                if (value != null)
                {
                    if (value.Length == 2)
                    {
                        _adresseEntrees = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same setter rules as adresseEntrees. This one address serves both for reading output
        /// states and for writing them back.
        /// </summary>
        public byte[] adresseSorties
        {
            get
            {
                return _adresseSorties;
            }
            set
            {
                if (value != null)
                {
                    if (value.Length == 2)
                    {
                        _adresseSorties = value;
                    }
                }
            }
        }

        /// <summary>
        /// Both arrays start as two zero bytes and are filled in place by the constructor.
        /// </summary>
        private byte[] _adresseEntrees = new byte[2];
        private byte[] _adresseSorties = new byte[2];



        /// <summary>
        /// Cache of the last value each background poll of LectureEntreeCyclique stored, indexed
        /// directly by input number. Index 0 is never used because that method requires numero &gt;
        /// 0. With 255 entries, the cache lookup accepts numbers up to 254.
        /// </summary>
        private bool[] etatEntree = null;

        public ioLogik(int Id, string Libelle, Liaison Liaison, int NoStation, bool Actif) : base (Id, Libelle, Liaison, NoStation, Actif)
        {
            // Writes into the existing arrays through the getters, giving inputs {0, 48} and
            // outputs {0, 32}. Callers can later replace either through the setters with another
            // two-byte array.
            adresseEntrees[0] = 0;
            adresseEntrees[1] = 48;
            adresseSorties[0] = 0;
            adresseSorties[1] = 32;

            // Every entry starts false, matching the default for a new bool array. A non-initial
            // cyclic read made before any poll has finished therefore returns false.
            etatEntree = new bool[255];
            for (int i = 0; i < etatEntree.Length; i++)
            {
                etatEntree[i] = false;
            }
        }

        /// <summary>
        /// Sets one output bit by read-modify-write. It reads the current two output bytes, ORs in
        /// the channel's mask, and writes both bytes back so the other fifteen outputs keep their
        /// state.
        /// </summary>
        public override EReponseFonction ActiveSortie(int numero)
        {
            EReponseFonction ret = EReponseFonction.FonctionIndisponible;

            if (Liaison != null)
            {
                byte[] tampon = new byte[2];
                Int32 nbCarLu = 0;
                if (Liaison.lire(adresseSorties, 2, ref tampon, ref nbCarLu))
                {
                    // A read that succeeds but reports a count other than two skips the write
                    // entirely, leaving ret as FonctionIndisponible.
                    if (nbCarLu == 2)
                    {
                        // Channels 1 to 8 are bits 0 to 7 of the second byte read (tampon[1]);
                        // channels 9 to 16 are bits 0 to 7 of the first (tampon[0]). Example: with
                        // tampon = {0, 5}, numero 2 gives tampon[1] = 5 | 2 = 7 and tampon[0]
                        // stays 0. A number outside 1 to 16 matches no case, so the unchanged
                        // buffer is written back and the result is still FonctionReussie when
                        // ecrire succeeds.
                        switch (numero)
                        {
                            case 1:
                                tampon[1] = Convert.ToByte(tampon[1] | 0b00000001);
                                break;
                            case 2:
                                tampon[1] = Convert.ToByte(tampon[1] | 0b00000010);
                                break;
                            case 3:
                                tampon[1] = Convert.ToByte(tampon[1] | 0b00000100);
                                break;
                            case 4:
                                tampon[1] = Convert.ToByte(tampon[1] | 0b00001000);
                                break;
                            case 5:
                                tampon[1] = Convert.ToByte(tampon[1] | 0b00010000);
                                break;
                            case 6:
                                tampon[1] = Convert.ToByte(tampon[1] | 0b00100000);
                                break;
                            case 7:
                                tampon[1] = Convert.ToByte(tampon[1] | 0b01000000);
                                break;
                            case 8:
                                tampon[1] = Convert.ToByte(tampon[1] | 0b10000000);
                                break;
                            case 9:
                                tampon[0] = Convert.ToByte(tampon[0] | 0b00000001);
                                break;
                            case 10:
                                tampon[0] = Convert.ToByte(tampon[0] | 0b00000010);
                                break;
                            case 11:
                                tampon[0] = Convert.ToByte(tampon[0] | 0b00000100);
                                break;
                            case 12:
                                tampon[0] = Convert.ToByte(tampon[0] | 0b00001000);
                                break;
                            case 13:
                                tampon[0] = Convert.ToByte(tampon[0] | 0b00010000);
                                break;
                            case 14:
                                tampon[0] = Convert.ToByte(tampon[0] | 0b00100000);
                                break;
                            case 15:
                                tampon[0] = Convert.ToByte(tampon[0] | 0b01000000);
                                break;
                            case 16:
                                tampon[0] = Convert.ToByte(tampon[0] | 0b10000000);
                                break;

                        }
                        // Both bytes go back in the order they were read, so the read and the
                        // write must use the same byte layout at adresseSorties.
                        if (Liaison.ecrire(adresseSorties, tampon, 2))
                        {
                            ret = EReponseFonction.FonctionReussie;
                        }
                        else
                        {
                            ret = EReponseFonction.ErreurCommunication;
                        }
                    }
                }
                else
                {
                    // A failed lire returns before any write, so the module's outputs are not
                    // touched.
                    ret = EReponseFonction.ErreurCommunication;
                }
            }
            return ret;
        }

        /// <summary>
        /// Clears one output bit the same way ActiveSortie sets it. It reads both output bytes,
        /// ANDs the channel's byte with the inverted mask, and writes both back.
        /// </summary>
        public override EReponseFonction DesactiveSortie(int numero)
        {
            EReponseFonction ret = EReponseFonction.FonctionIndisponible;

            if (Liaison != null)
            {
                byte[] tampon = new byte[2];
                Int32 nbCarLu = 0;
                if (Liaison.lire(adresseSorties, 2, ref tampon, ref nbCarLu))
                {
                    if (nbCarLu == 2)
                    {
                        // Same channel-to-bit map as ActiveSortie. Numbers outside 1 to 16 leave
                        // the buffer unchanged before it is written back.
                        switch (numero)
                        {
                            case 1:
                                // ~0b00000001 is the int -2, but ANDing it with a byte value keeps
                                // the result between 0 and 255, so Convert.ToByte cannot overflow.
                                // Example: tampon[1] = 7 and numero 1 give 7 & ~1 = 6.
                                tampon[1] = Convert.ToByte(tampon[1] & ~0b00000001);
                                break;
                            case 2:
                                tampon[1] = Convert.ToByte(tampon[1] & ~0b00000010);
                                break;
                            case 3:
                                tampon[1] = Convert.ToByte(tampon[1] & ~0b00000100);
                                break;
                            case 4:
                                tampon[1] = Convert.ToByte(tampon[1] & ~0b00001000);
                                break;
                            case 5:
                                tampon[1] = Convert.ToByte(tampon[1] & ~0b00010000);
                                break;
                            case 6:
                                tampon[1] = Convert.ToByte(tampon[1] & ~0b00100000);
                                break;
                            case 7:
                                tampon[1] = Convert.ToByte(tampon[1] & ~0b01000000);
                                break;
                            case 8:
                                tampon[1] = Convert.ToByte(tampon[1] & ~0b10000000);
                                break;
                            case 9:
                                tampon[0] = Convert.ToByte(tampon[0] & ~0b00000001);
                                break;
                            case 10:
                                tampon[0] = Convert.ToByte(tampon[0] & ~0b00000010);
                                break;
                            case 11:
                                tampon[0] = Convert.ToByte(tampon[0] & ~0b00000100);
                                break;
                            case 12:
                                tampon[0] = Convert.ToByte(tampon[0] & ~0b00001000);
                                break;
                            case 13:
                                tampon[0] = Convert.ToByte(tampon[0] & ~0b00010000);
                                break;
                            case 14:
                                tampon[0] = Convert.ToByte(tampon[0] & ~0b00100000);
                                break;
                            case 15:
                                tampon[0] = Convert.ToByte(tampon[0] & ~0b01000000);
                                break;
                            case 16:
                                tampon[0] = Convert.ToByte(tampon[0] & ~0b10000000);
                                break;
                        }
                        if (Liaison.ecrire(adresseSorties, tampon, 2))
                        {
                            ret = EReponseFonction.FonctionReussie;
                        }
                        else
                        {
                            ret = EReponseFonction.ErreurCommunication;
                        }
                    }
                }
                else
                {
                    ret = EReponseFonction.ErreurCommunication;
                }
            }
            return ret;
        }

        /// <summary>
        /// Chooses ActiveSortie or DesactiveSortie, so each call costs one read and one write on
        /// the link. EcritureSorties changes several outputs with a single read and write.
        /// </summary>
        public override EReponseFonction EcritureSortie(int numero, Boolean active)
        {
            if (active)
            {
                return ActiveSortie(numero);
            }
            else
            {
                return DesactiveSortie(numero);
            }
        }

        /// <summary>
        /// Reads the two input bytes from adresseEntrees and extracts one channel's bit, using the
        /// same layout as the outputs. Convert.ToBoolean on the masked int is true for any non-zero
        /// result. Example: tampon = {128, 0} with numero 16 gives 128 &amp; 128 = 128, so valeur
        /// is true; numero 1 gives 0 &amp; 1 = 0, so valeur is false.
        /// </summary>
        public override EReponseFonction LectureEntree(int numero, ref bool valeur)
        {
            EReponseFonction ret = EReponseFonction.FonctionIndisponible;

            if (Liaison != null)
            {
                byte[] tampon = new byte[2];
                Int32 nbCarLu = 0;
                if (Liaison.lire(adresseEntrees, 2, ref tampon, ref nbCarLu))
                {
                    if (nbCarLu == 2)
                    {
                        // For a number outside 1 to 16 no case matches. valeur then keeps whatever
                        // the caller passed in, and the method still reports FonctionReussie.
                        switch (numero)
                        {
                            case 1:
                                valeur = Convert.ToBoolean(tampon[1] & 0b00000001);
                                break;
                            case 2:
                                valeur = Convert.ToBoolean(tampon[1] & 0b00000010);
                                break;
                            case 3:
                                valeur = Convert.ToBoolean(tampon[1] & 0b00000100);
                                break;
                            case 4:
                                valeur = Convert.ToBoolean(tampon[1] & 0b00001000);
                                break;
                            case 5:
                                valeur = Convert.ToBoolean(tampon[1] & 0b00010000);
                                break;
                            case 6:
                                valeur = Convert.ToBoolean(tampon[1] & 0b00100000);
                                break;
                            case 7:
                                valeur = Convert.ToBoolean(tampon[1] & 0b01000000);
                                break;
                            case 8:
                                valeur = Convert.ToBoolean(tampon[1] & 0b10000000);
                                break;
                            case 9:
                                valeur = Convert.ToBoolean(tampon[0] & 0b00000001);
                                break;
                            case 10:
                                valeur = Convert.ToBoolean(tampon[0] & 0b00000010);
                                break;
                            case 11:
                                valeur = Convert.ToBoolean(tampon[0] & 0b00000100);
                                break;
                            case 12:
                                valeur = Convert.ToBoolean(tampon[0] & 0b00001000);
                                break;
                            case 13:
                                valeur = Convert.ToBoolean(tampon[0] & 0b00010000);
                                break;
                            case 14:
                                valeur = Convert.ToBoolean(tampon[0] & 0b00100000);
                                break;
                            case 15:
                                valeur = Convert.ToBoolean(tampon[0] & 0b01000000);
                                break;
                            case 16:
                                valeur = Convert.ToBoolean(tampon[0] & 0b10000000);
                                break;
                        }

                        ret = EReponseFonction.FonctionReussie;
                    }
                }
                else
                {
                    // valeur is not assigned on this path or when the count is not two. In the
                    // poll of LectureEntreeCyclique, the local val therefore keeps the last value
                    // it read before such a failure.
                    ret = EReponseFonction.ErreurCommunication;
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns an immediate value for one input and starts a background poll of the same input.
        /// With initialisation true, the value comes from a direct LectureEntree; otherwise it
        /// comes from etatEntree, which holds what the last finished poll stored. A negative
        /// dureeMaxMs, or a numero of 0 or less, returns FonctionIndisponible and starts nothing.
        /// </summary>
        public override EReponseFonction LectureEntreeCyclique(int numero, ref bool valeur, bool initialisation, int dureeMaxMs)
        {
            EReponseFonction ret = EReponseFonction.FonctionIndisponible;

            if ((dureeMaxMs >= 0) && (numero > 0))
            {
                if (initialisation)
                {
                    ret = LectureEntree(numero, ref valeur);
                }
                else
                {
                    // Numbers of 255 and above fail this check, so ret stays FonctionIndisponible
                    // and valeur is left untouched.
                    if (numero < etatEntree.Length)
                    {
                        valeur = etatEntree[numero];
                        ret = EReponseFonction.FonctionReussie;
                    }
                }

                // The caller does not wait for the poll, so the returned ret reflects only the
                // read or cache lookup above. The Task constructor takes an Action here, so the
                // async lambda runs as async void and this Task completes at the first await, not
                // when polling ends. A later call can therefore start a second poll for the same
                // input while an earlier one is still running.
                try
                {
                    Task lectureEnCours = new Task(async () =>
                    {
                        // The poll stops on the first read that returns true, on the first failed
                        // read, or once the remaining budget is zero or less after a false read.
                        // The budget drops by 200 per loop and ignores the time LectureEntree
                        // itself takes. Example: dureeMaxMs = 500 makes the remainder go 500, 300,
                        // 100, -100, giving reads at about 0, 200, 400 and 600 ms and stopping
                        // after the fourth false read. dureeMaxMs = 0 gives a single read.
                        int dureeRestante = dureeMaxMs;
                        Boolean fin = false;
                        Boolean val = false;

                        do
                        {
                            // For numbers above 16 every read succeeds without setting val. The
                            // poll then runs until the budget is spent and stores false.
                            if (LectureEntree(numero, ref val) == EReponseFonction.FonctionReussie)
                            {
                                if (val) fin = true;
                            }
                            else fin = true;

                            if (!fin)
                            {
                                if (dureeRestante <= 0)
                                {
                                    fin = true;
                                    // break leaves the do-while at once. The store and the log
                                    // below run after it, just as they do when fin ends the loop.
                                    break;
                                }

                                dureeRestante -= 200;
                                // Task.Delay waits without holding a thread. After it, the lambda
                                // may resume on a thread other than the caller's, so etatEntree
                                // can be written from that thread.
                                await Task.Delay(200);
                            }

                        } while (!fin);

                        // Stores the final value in the cache that later calls with initialisation
                        // false read. It then prints a console line shaped as "HH:mm:ss.fff -
                        // numero : True" or "False".
                        etatEntree[numero] = val;
                        Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " - " + numero.ToString() + " : " + val.ToString());
                    });

                    // Start schedules the lambda. An exception thrown while creating or starting
                    // the task is discarded by the empty catch, and ret is returned as set above.
                    lectureEnCours.Start();
                }
                catch (Exception)
                {
                    
                }
             }

            return ret;
        }

        /// <summary>
        /// Works like LectureEntree but reads the current output states from adresseSorties, so it
        /// reports what the module returns for that output. Example: after ActiveSortie for 1, 2
        /// and 3 on a cleared block, tampon = {0, 7}, so outputs 1 to 3 read true and output 4
        /// reads false.
        /// </summary>
        public override EReponseFonction LectureSortie(int numero, ref bool valeur)
        {
            EReponseFonction ret = EReponseFonction.FonctionIndisponible;

            if (Liaison != null)
            {
                byte[] tampon = new byte[2];
                Int32 nbCarLu = 0;
                if (Liaison.lire(adresseSorties, 2, ref tampon, ref nbCarLu))
                {
                    if (nbCarLu == 2)
                    {
                        // Same bit map as the writes. A number outside 1 to 16 leaves valeur as
                        // passed while still reporting success.
                        switch (numero)
                        {
                            case 1:
                                valeur = Convert.ToBoolean(tampon[1] & 0b00000001);
                                break;
                            case 2:
                                valeur = Convert.ToBoolean(tampon[1] & 0b00000010);
                                break;
                            case 3:
                                valeur = Convert.ToBoolean(tampon[1] & 0b00000100);
                                break;
                            case 4:
                                valeur = Convert.ToBoolean(tampon[1] & 0b00001000);
                                break;
                            case 5:
                                valeur = Convert.ToBoolean(tampon[1] & 0b00010000);
                                break;
                            case 6:
                                valeur = Convert.ToBoolean(tampon[1] & 0b00100000);
                                break;
                            case 7:
                                valeur = Convert.ToBoolean(tampon[1] & 0b01000000);
                                break;
                            case 8:
                                valeur = Convert.ToBoolean(tampon[1] & 0b10000000);
                                break;
                            case 9:
                                valeur = Convert.ToBoolean(tampon[0] & 0b00000001);
                                break;
                            case 10:
                                valeur = Convert.ToBoolean(tampon[0] & 0b00000010);
                                break;
                            case 11:
                                valeur = Convert.ToBoolean(tampon[0] & 0b00000100);
                                break;
                            case 12:
                                valeur = Convert.ToBoolean(tampon[0] & 0b00001000);
                                break;
                            case 13:
                                valeur = Convert.ToBoolean(tampon[0] & 0b00010000);
                                break;
                            case 14:
                                valeur = Convert.ToBoolean(tampon[0] & 0b00100000);
                                break;
                            case 15:
                                valeur = Convert.ToBoolean(tampon[0] & 0b01000000);
                                break;
                            case 16:
                                valeur = Convert.ToBoolean(tampon[0] & 0b10000000);
                                break;
                        }

                        ret = EReponseFonction.FonctionReussie;
                    }
                }
                else
                {
                    ret = EReponseFonction.ErreurCommunication;
                }
            }

            return ret;
        }

        /// <summary>
        /// Applies a batch of output changes with one read and one write. Each tuple's Item1 picks
        /// the channel and Item2 says set (true) or clear (false), and tuples are applied in list
        /// order to the same buffer, so a later tuple for a channel overrides an earlier one.
        /// Example: starting from {0, 0}, the list [(1, true), (9, true), (1, false)] ends as {1,
        /// 0}.
        /// </summary>
        public override EReponseFonction EcritureSorties(List<Tuple<int, Boolean>> sorties)
        {
            EReponseFonction ret = EReponseFonction.FonctionIndisponible;

            if (Liaison != null)
            {
                byte[] tampon = new byte[2];
                Int32 nbCarLu = 0;
                if (Liaison.lire(adresseSorties, 2, ref tampon, ref nbCarLu))
                {
                    if (nbCarLu == 2)
                    {
                        // A null or empty list changes nothing, but the unchanged buffer is still
                        // written back. The method then returns FonctionReussie if that write
                        // succeeds.
                        if (sorties != null)
                        {
                            foreach (Tuple<int, Boolean> sortie in sorties)
                            {
                                if (sortie.Item2)
                                {
                                    switch (sortie.Item1)
                                    {
                                        case 1:
                                            tampon[1] = Convert.ToByte(tampon[1] | 0b00000001);
                                            break;
                                        case 2:
                                            tampon[1] = Convert.ToByte(tampon[1] | 0b00000010);
                                            break;
                                        case 3:
                                            tampon[1] = Convert.ToByte(tampon[1] | 0b00000100);
                                            break;
                                        case 4:
                                            tampon[1] = Convert.ToByte(tampon[1] | 0b00001000);
                                            break;
                                        case 5:
                                            tampon[1] = Convert.ToByte(tampon[1] | 0b00010000);
                                            break;
                                        case 6:
                                            tampon[1] = Convert.ToByte(tampon[1] | 0b00100000);
                                            break;
                                        case 7:
                                            tampon[1] = Convert.ToByte(tampon[1] | 0b01000000);
                                            break;
                                        case 8:
                                            tampon[1] = Convert.ToByte(tampon[1] | 0b10000000);
                                            break;
                                        case 9:
                                            tampon[0] = Convert.ToByte(tampon[0] | 0b00000001);
                                            break;
                                        case 10:
                                            tampon[0] = Convert.ToByte(tampon[0] | 0b00000010);
                                            break;
                                        case 11:
                                            tampon[0] = Convert.ToByte(tampon[0] | 0b00000100);
                                            break;
                                        case 12:
                                            tampon[0] = Convert.ToByte(tampon[0] | 0b00001000);
                                            break;
                                        case 13:
                                            tampon[0] = Convert.ToByte(tampon[0] | 0b00010000);
                                            break;
                                        case 14:
                                            tampon[0] = Convert.ToByte(tampon[0] | 0b00100000);
                                            break;
                                        case 15:
                                            tampon[0] = Convert.ToByte(tampon[0] | 0b01000000);
                                            break;
                                        case 16:
                                            tampon[0] = Convert.ToByte(tampon[0] | 0b10000000);
                                            break;
                                    }
                                }
                                else
                                {
                                    // Clearing uses the same inverted masks as DesactiveSortie.
                                    // Channels outside 1 to 16 are skipped in both branches.
                                    switch (sortie.Item1)
                                    {
                                        case 1:
                                            tampon[1] = Convert.ToByte(tampon[1] & ~0b00000001);
                                            break;
                                        case 2:
                                            tampon[1] = Convert.ToByte(tampon[1] & ~0b00000010);
                                            break;
                                        case 3:
                                            tampon[1] = Convert.ToByte(tampon[1] & ~0b00000100);
                                            break;
                                        case 4:
                                            tampon[1] = Convert.ToByte(tampon[1] & ~0b00001000);
                                            break;
                                        case 5:
                                            tampon[1] = Convert.ToByte(tampon[1] & ~0b00010000);
                                            break;
                                        case 6:
                                            tampon[1] = Convert.ToByte(tampon[1] & ~0b00100000);
                                            break;
                                        case 7:
                                            tampon[1] = Convert.ToByte(tampon[1] & ~0b01000000);
                                            break;
                                        case 8:
                                            tampon[1] = Convert.ToByte(tampon[1] & ~0b10000000);
                                            break;
                                        case 9:
                                            tampon[0] = Convert.ToByte(tampon[0] & ~0b00000001);
                                            break;
                                        case 10:
                                            tampon[0] = Convert.ToByte(tampon[0] & ~0b00000010);
                                            break;
                                        case 11:
                                            tampon[0] = Convert.ToByte(tampon[0] & ~0b00000100);
                                            break;
                                        case 12:
                                            tampon[0] = Convert.ToByte(tampon[0] & ~0b00001000);
                                            break;
                                        case 13:
                                            tampon[0] = Convert.ToByte(tampon[0] & ~0b00010000);
                                            break;
                                        case 14:
                                            tampon[0] = Convert.ToByte(tampon[0] & ~0b00100000);
                                            break;
                                        case 15:
                                            tampon[0] = Convert.ToByte(tampon[0] & ~0b01000000);
                                            break;
                                        case 16:
                                            tampon[0] = Convert.ToByte(tampon[0] & ~0b10000000);
                                            break;
                                    }
                                }
                            }
                        }

                        // One write carries every change in the list, so either all of them reach
                        // ecrire together or none do.
                        if (Liaison.ecrire(adresseSorties, tampon, 2))
                        {
                            ret = EReponseFonction.FonctionReussie;
                        }
                        else
                        {
                            ret = EReponseFonction.ErreurCommunication;
                        }
                    }
                }
                else
                {
                    ret = EReponseFonction.ErreurCommunication;
                }
            }

            return ret;
        }

        /// <summary>
        /// Reads all 16 inputs with a single lire and returns the requested ones in request order,
        /// including duplicates. Example: entrees = [9, 1, 1] with tampon = {1, 0} gives valeurs =
        /// [true, false, false].
        /// </summary>
        public override EReponseFonction LectureEntrees(List<int> entrees, ref List<bool> valeurs)
        {
            EReponseFonction ret = EReponseFonction.FonctionIndisponible;

            if (Liaison != null)
            {
                byte[] tampon = new byte[2];
                Int32 nbCarLu = 0;
                if (Liaison.lire(adresseEntrees, 2, ref tampon, ref nbCarLu))
                {
                    if (nbCarLu == 2)
                    {
                        if (entrees != null)
                        {
                            // valeurs is replaced by a new list rather than filled in place, so
                            // the caller's original list object is not modified. Numbers outside 1
                            // to 16 add no entry, so valeurs can be shorter than entrees and its
                            // positions then stop matching. If entrees is null, valeurs keeps what
                            // the caller passed and the result is still FonctionReussie.
                            valeurs = new List<bool>();
                            foreach (int numero in entrees)
                            {
                                switch (numero)
                                {
                                    case 1:
                                        valeurs.Add(Convert.ToBoolean(tampon[1] & 0b00000001));
                                        break;
                                    case 2:
                                        valeurs.Add(Convert.ToBoolean(tampon[1] & 0b00000010));
                                        break;
                                    case 3:
                                        valeurs.Add(Convert.ToBoolean(tampon[1] & 0b00000100));
                                        break;
                                    case 4:
                                        valeurs.Add(Convert.ToBoolean(tampon[1] & 0b00001000));
                                        break;
                                    case 5:
                                        valeurs.Add(Convert.ToBoolean(tampon[1] & 0b00010000));
                                        break;
                                    case 6:
                                        valeurs.Add(Convert.ToBoolean(tampon[1] & 0b00100000));
                                        break;
                                    case 7:
                                        valeurs.Add(Convert.ToBoolean(tampon[1] & 0b01000000));
                                        break;
                                    case 8:
                                        valeurs.Add(Convert.ToBoolean(tampon[1] & 0b10000000));
                                        break;
                                    case 9:
                                        valeurs.Add(Convert.ToBoolean(tampon[0] & 0b00000001));
                                        break;
                                    case 10:
                                        valeurs.Add(Convert.ToBoolean(tampon[0] & 0b00000010));
                                        break;
                                    case 11:
                                        valeurs.Add(Convert.ToBoolean(tampon[0] & 0b00000100));
                                        break;
                                    case 12:
                                        valeurs.Add(Convert.ToBoolean(tampon[0] & 0b00001000));
                                        break;
                                    case 13:
                                        valeurs.Add(Convert.ToBoolean(tampon[0] & 0b00010000));
                                        break;
                                    case 14:
                                        valeurs.Add(Convert.ToBoolean(tampon[0] & 0b00100000));
                                        break;
                                    case 15:
                                        valeurs.Add(Convert.ToBoolean(tampon[0] & 0b01000000));
                                        break;
                                    case 16:
                                        valeurs.Add(Convert.ToBoolean(tampon[0] & 0b10000000));
                                        break;
                                }
                            }
                        }

                        ret = EReponseFonction.FonctionReussie;
                    }
                }
                else
                {
                    ret = EReponseFonction.ErreurCommunication;
                }
            }

            return ret;
        }

        /// <summary>
        /// Works like LectureEntrees but on the output block at adresseSorties. The ordering, list
        /// replacement, skipped numbers and null-list rules are the same.
        /// </summary>
        public override EReponseFonction LectureSorties(List<int> sorties, ref List<bool> valeurs)
        {
            EReponseFonction ret = EReponseFonction.FonctionIndisponible;

            if (Liaison != null)
            {
                byte[] tampon = new byte[2];
                Int32 nbCarLu = 0;
                if (Liaison.lire(adresseSorties, 2, ref tampon, ref nbCarLu))
                {
                    if (nbCarLu == 2)
                    {
                        if (sorties != null)
                        {
                            // A fresh list is assigned here too, and only when sorties is
                            // non-null.
                            valeurs = new List<bool>();

                            foreach (int numero in sorties)
                            {
                                switch (numero)
                                {
                                    case 1:
                                        valeurs.Add(Convert.ToBoolean(tampon[1] & 0b00000001));
                                        break;
                                    case 2:
                                        valeurs.Add(Convert.ToBoolean(tampon[1] & 0b00000010));
                                        break;
                                    case 3:
                                        valeurs.Add(Convert.ToBoolean(tampon[1] & 0b00000100));
                                        break;
                                    case 4:
                                        valeurs.Add(Convert.ToBoolean(tampon[1] & 0b00001000));
                                        break;
                                    case 5:
                                        valeurs.Add(Convert.ToBoolean(tampon[1] & 0b00010000));
                                        break;
                                    case 6:
                                        valeurs.Add(Convert.ToBoolean(tampon[1] & 0b00100000));
                                        break;
                                    case 7:
                                        valeurs.Add(Convert.ToBoolean(tampon[1] & 0b01000000));
                                        break;
                                    case 8:
                                        valeurs.Add(Convert.ToBoolean(tampon[1] & 0b10000000));
                                        break;
                                    case 9:
                                        valeurs.Add(Convert.ToBoolean(tampon[0] & 0b00000001));
                                        break;
                                    case 10:
                                        valeurs.Add(Convert.ToBoolean(tampon[0] & 0b00000010));
                                        break;
                                    case 11:
                                        valeurs.Add(Convert.ToBoolean(tampon[0] & 0b00000100));
                                        break;
                                    case 12:
                                        valeurs.Add(Convert.ToBoolean(tampon[0] & 0b00001000));
                                        break;
                                    case 13:
                                        valeurs.Add(Convert.ToBoolean(tampon[0] & 0b00010000));
                                        break;
                                    case 14:
                                        valeurs.Add(Convert.ToBoolean(tampon[0] & 0b00100000));
                                        break;
                                    case 15:
                                        valeurs.Add(Convert.ToBoolean(tampon[0] & 0b01000000));
                                        break;
                                    case 16:
                                        valeurs.Add(Convert.ToBoolean(tampon[0] & 0b10000000));
                                        break;
                                }
                            }
                        }

                        ret = EReponseFonction.FonctionReussie;
                    }
                }
                else
                {
                    ret = EReponseFonction.ErreurCommunication;
                }
            }

            return ret;
        }
    }
}
