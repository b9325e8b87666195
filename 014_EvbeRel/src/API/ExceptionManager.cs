/*
 * Turns an exception raised by Entity Framework work into an ExceptionContainer that holds the
 * exception, its type, a message for the user and whether a message box is wanted.
 * getLastException walks down the InnerException chain and picks a handler by the type of the
 * exception it stops at. Handlers build readable text from message ids resolved by
 * Messages.getMessage, and from table and field labels looked up through Repo in the
 * paramsEntities context. Some handlers also reload entities or detach added entries, so handling
 * an exception changes what the TDbContext is tracking.
 */
using EvbeRel.Param;
using EvbeRel.Repositories;
using EvbeRel.ViewModels;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using System.Linq;
using System.Windows;

namespace EvbeRel.API
{
    public static class ExceptionManager<TDbContext> where TDbContext : DbContext, new()
    {

        public static ExceptionContainer getLastException(Exception exception)
        {
            // Recursion stops at the innermost exception, or earlier at an UpdateException so its
            // state entries stay reachable. For example, a DbUpdateException wrapping an
            // UpdateException wrapping a database error stops at the UpdateException. Because of
            // this, the DbUpdateException branch below is only reached when that exception has no
            // inner exception.
            if (exception.InnerException != null && exception as UpdateException == null)
            {
                ExceptionContainer ex = new ExceptionContainer() { Exception = exception, ExceptionType = exception.GetType(), Message = exception.Message };
                return getLastException(exception.InnerException);
                
            }
            else
            {
                if (exception as UpdateException != null) return updateException(exception as UpdateException);
                else if (exception as InvalidOperationException != null) return invalidOperationException(exception as InvalidOperationException);
                else if (exception as DbEntityValidationException != null) return dbEntityValidationException(exception as DbEntityValidationException);
                else if (exception as DbUpdateException != null)
                    return dbUpdateException(exception as DbUpdateException);
                else
                {
                    // Any other type is passed through with its own message, and NeedMessageBox
                    // keeps the container's default.
                    ExceptionContainer ex = new ExceptionContainer() { Exception = exception, ExceptionType = exception.GetType(), Message = exception.Message };

                    return ex;
                }
            }
        }
        /// <summary>
        /// Wraps the exception with its own message; NeedMessageBox is not set here.
        /// </summary>
        public static ExceptionContainer dbUpdateException(DbUpdateException dbUpdateException)
        {
            Type ty = dbUpdateException.InnerException != null ? dbUpdateException.InnerException.GetType() : null;
            return new ExceptionContainer() { Exception = dbUpdateException, ExceptionType = dbUpdateException.GetType(), Message = dbUpdateException.Message };
        }
        public static ExceptionContainer updateException(UpdateException exception)
        {
            // Only the first state entry is read, so StateEntries needs at least one element.
            ObjectStateEntry entityState = exception.StateEntries[0];
            // A null Entity marks a relationship entry rather than an entity entry, so the message
            // is built from the association's ends.
            if (entityState.Entity == null)
            {
                // The association set ends are read from the metadata property named
                // "AssociationSetEnds". Each end is named after the set, so a set named "A_B" has
                // ends "A_B_Source" and "A_B_Target".
                ICollection<AssociationSetEnd> p = entityState.EntitySet.MetadataProperties
                    .FirstOrDefault(w => w.Name == "AssociationSetEnds").Value
                    as ICollection<AssociationSetEnd>;
                string sourceName = p.FirstOrDefault(w => w.Name == entityState.EntitySet.Name + "_Source").EntitySet.Name;
                // A PDicoTable row whose RefTable equals an end's entity set name supplies the
                // label's message id. The lookup result is dereferenced directly.
                string sourceMessage = Messages.getMessage(Repo<paramsEntities, PDicoTable>.findElement(w => w.RefTable == sourceName).PMessage_Id);
                string targetName = p.FirstOrDefault(w => w.Name == entityState.EntitySet.Name + "_Target").EntitySet.Name;
                string targetMessage = Messages.getMessage(Repo<paramsEntities, PDicoTable>.findElement(w => w.RefTable == targetName).PMessage_Id);
                // The text is message 29304, then " : ", then the target table's label.
                ExceptionContainer erreur = new ExceptionContainer()
                {
                    Exception = exception,
                    ExceptionType = exception.GetType(),
                    Message = Messages.getMessage(29304) + " : " + targetMessage,
                    NeedMessageBox = true
                };
                return erreur;
            }
            else
            {
                if (entityState.Entity != null && entityState.EntitySet != null)
                {
                    string tableName = entityState.EntitySet.Name;
                    string tableMessage = Messages.getMessage(Repo<paramsEntities, PDicoTable>.findElement(w => w.RefTable == tableName).PMessage_Id);
                    object originalObject = null;
                    
                    try
                    {
                        // Keeps a reference to the failing entity before the reload, so the caller
                        // gets it back as OriginalObject.
                        originalObject = entityState.Entity;
                    }catch(Exception ex ) { }

                    Repo<TDbContext>.ReloadEntity(entityState.Entity);
                    // The default text is message 29305, " : " and the table label, followed by
                    // the entity's ToString in parentheses when that succeeds.
                    string exceptionMessage = Messages.getMessage(29305) + " : " + tableMessage;
                    try
                    {
                        if (entityState != null && entityState.Entity != null)
                            exceptionMessage = exceptionMessage + " (" + entityState.Entity.ToString() + ")";
                    }
                    catch (Exception ex )
                    {

                    }
                    // A database-side inner exception replaces the whole built text with its own
                    // message.
                    if (exception.InnerException != null)
                    {
                        exceptionMessage = exception.InnerException.Message;
                    }
                    ExceptionContainer erreur = new ExceptionContainer()
                    {
                        Exception = exception,
                        ExceptionType = exception.GetType(),
                        Message = exceptionMessage,
                        NeedMessageBox = true,
                        OriginalObject= originalObject
                    };
                    return erreur;
                }
                else
                {

                    // Reached when the entry has no EntitySet; the raw message is returned and no
                    // message box is requested.
                    ExceptionContainer erreur = new ExceptionContainer()
                    {
                        Exception = exception,
                        ExceptionType = exception.GetType(),
                        Message = exception.Message,
                        NeedMessageBox = false

                    };
                    return erreur;
                }
            }
        }
        /// <summary>
        /// The exception's message is used as it is, and a message box is requested.
        /// </summary>
        public static ExceptionContainer invalidOperationException(System.InvalidOperationException exception)
        {
            ExceptionContainer erreur = new ExceptionContainer()
            {
                Exception = exception,
                ExceptionType = exception.GetType(),
                Message = exception.Message,
                NeedMessageBox = true
            };

            return erreur;
        }
        /// <summary>
        /// Builds two texts while scanning validation errors. One is made of the errors' own
        /// messages with property names replaced by labels; the other lists each failing entity's
        /// labels after message 29306. The first is returned when it is not empty.
        /// </summary>
        public static ExceptionContainer dbEntityValidationException(DbEntityValidationException exception)
        {
            if (exception.EntityValidationErrors != null)
            {
                string message = "";
                string message2 = "";
                foreach (var eve in exception.EntityValidationErrors)
                {
                    // Each failing entity is handed to ReloadEntity before its errors are read.
                    Repo<TDbContext>.ReloadEntity(eve.Entry.Entity);
                    string messageError = "";
                    PDicoChamp champ = null;
                    message2 += " \r\n" + Messages.getMessage(29306) + " :";
                    foreach (var validations in eve.ValidationErrors)
                    {


                        messageError = ""; ;
                        if (eve.Entry != null)
                            if (eve.Entry.Entity != null)
                            {
                                
                                // Entities that were being added are detached, so the context
                                // stops tracking them.
                                if (eve.Entry.State == EntityState.Added)
                                    eve.Entry.State = EntityState.Detached;
                                string typeNameOfEntity = eve.Entry.Entity.GetType().Name;
                                // A field's label comes from the PDicoChamp row matching both the
                                // property name and the entity's CLR type name.
                                champ = Repo<paramsEntities, PDicoChamp>.findElement(w =>
                                       w.RefChamp == validations.PropertyName
                                       && w.RefTable == typeNameOfEntity); ;
                            }
                        if (champ != null)
                        {
                            // A field with RefTableLiaison is labelled with the linked table's
                            // message instead of its own. For example, a key property pointing to
                            // a registered table shows that table's label.
                            if (champ.RefTableLiaison == null)
                            {
                                message2 += " " + Messages.getMessage(champ.PMessage_Id);
                                messageError = Messages.getMessage(champ.PMessage_Id);
                            }
                            else
                            {
                                var messageID = Repo<paramsEntities, PDicoTable>.findElement(
                                        w =>
                                        w.RefTable == champ.RefTableLiaison).PMessage_Id;
                                message2 += " " + Messages.getMessage(messageID);
                                messageError = Messages.getMessage(messageID);
                            }
                        }
                        else
                        {
                            // Without a dictionary entry, the raw property name serves as the
                            // label.
                            message2 += " " + validations.PropertyName;
                            messageError = validations.PropertyName;
                        }

                        // Errors with an empty ErrorMessage add only to the label list, not to the
                        // detailed text.
                        if (validations.ErrorMessage.Length > 0)
                        {
                            // For example, the ErrorMessage "The Name field is required." for
                            // property Name, with the label "Client name", becomes "The Client
                            // name field is required." followed by a line break.
                            message += validations.ErrorMessage.Replace(validations.PropertyName, messageError) + "\r\n";
                            ;
                        }



                    }
                }
                ExceptionContainer erreur = new ExceptionContainer()
                {
                    Exception = exception,
                    ExceptionType = exception.GetType(),
                    Message = message.Length > 0 ? message : message2,
                    NeedMessageBox = true
                };

                return erreur;

            }
            else
            {

                DbEntityEntry entityState = exception.EntityValidationErrors.FirstOrDefault().Entry;
                ObjectStateEntry state = ObjectContextApi<TDbContext>.getObjectStateManager(false).GetObjectStateEntry(entityState.Entity);
                if (state.Entity != null)
                {
                    
                    string tableName = state.EntitySet.Name;
                    string tableMessage = Messages.getMessage(Repo<paramsEntities, PDicoTable>.findElement(w => w.RefTable == tableName).PMessage_Id);
                    // The text is message 29304, " : ", the table label and the entity's ToString
                    // in parentheses.
                    ExceptionContainer erreur = new ExceptionContainer()
                    {
                        Exception = exception,
                        ExceptionType = exception.GetType(),
                        Message = Messages.getMessage(29304) + " : " + tableMessage + " (" + ((state.Entity != null) ? state.Entity.ToString() : "") + ")",
                        NeedMessageBox = true
                    };
                    return erreur;
                }
                else
                {

                    // Without a tracked entity, the raw message is returned and no message box is
                    // requested.
                    ExceptionContainer erreur = new ExceptionContainer()
                    {
                        Exception = exception,
                        ExceptionType = exception.GetType(),
                        Message = exception.Message,
                        NeedMessageBox = false
                    };
                    return erreur;
                }
            }

        }
    }
}
