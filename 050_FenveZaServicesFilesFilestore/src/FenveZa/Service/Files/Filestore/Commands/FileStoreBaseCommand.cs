/*
 * Abstract base for file store commands that adds nothing and forwards the title, name and owner
 * type to Command.
 */
using System;
using FenveZa.ActivityShell.Commands;
using System.Windows;

using NLog;
using FenveZa.Services.Files.Filestore.CTItems;

namespace FenveZa.Service.Files.Filestore.Commands
{
    public abstract class FileStoreBaseCommand : Command
    {
        protected FileStoreBaseCommand(string text, string name, Type ownertype)
            : base(text, name, ownertype)
        { }
    }
}
