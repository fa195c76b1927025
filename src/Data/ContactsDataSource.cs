/*
 * Serves a private copy of contacts to an NSTableView: GetRowCount sizes the table, and
 * ContactsDelegate or ContactsDelegateFull reads the Contacts list by row index.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace WhatBot.Data
{
    public class ContactsDataSource : NSTableViewDataSource
    {
        public List<WAPIobjects.Contact> Contacts = new List<WAPIobjects.Contact>();
        public ContactsDataSource()
        {

        }
        public ContactsDataSource(List<WAPIobjects.Contact> ContactsList)
        {
            Contacts = new List<WAPIobjects.Contact>(ContactsList);
        }

        /// <summary>
        /// Builds a new list from the argument; the contacts themselves are shared, not copied.
        /// </summary>
        public void Update(List<WAPIobjects.Contact> ContactsList)
        {
            Contacts = new List<WAPIobjects.Contact>(ContactsList);
        }

        public WAPIobjects.Contact GetItem(nint Index)
        {
            return Contacts[(int)Index];
        }

        public override nint GetRowCount(NSTableView tableView)
        {
            return Contacts.Count;
        }
    }
}
