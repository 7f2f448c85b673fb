/*
 * Builds the first version of the database schema when the stored version is below 1. It creates
 * an App table, a DocumentCategory table and a Document table that links to a category, and adds
 * an index on IdxLabel to each of the last two. Each statement runs in turn through
 * WriteConnection. After that, control passes to the base Apply with the same version.
 */
using Valderel.Core.Dao;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Demat.Business.Dao
{
    public class DbStructureUpdater : DbStructureUpdaterBase
    {
        public override async Task Apply(int oldVersion)
        {
            // A version of 0 or less runs every statement below, while a version of 1 or more
            // skips the whole block.
            if (oldVersion < 1)
            {
                string sql = @"CREATE  TABLE App (
                       Id INTEGER PRIMARY KEY,
                       LastSynchro DATETIME NOT NULL,
                       Password VARCHAR(50) NOT NULL,
                       Url VARCHAR(255) NOT NULL,
                       Email VARCHAR(255) NOT NULL,
                       Name VARCHAR(255) NOT NULL,
                       Logo VARCHAR(255) NULL,
                       Active BOOLEAN NOT NULL
                       )";
                Debug.WriteLine(sql);
                await WriteConnection.ExecuteAsync(sql).ConfigureAwait(false);

                sql = @"CREATE  TABLE DocumentCategory (
                       Id INTEGER PRIMARY KEY,
                       Label VARCHAR(255) NOT NULL,
                       IdxLabel VARCHAR NOT NULL
                       )";
                Debug.WriteLine(sql);
                await WriteConnection.ExecuteAsync(sql).ConfigureAwait(false);
                await WriteConnection.ExecuteAsync(@"CREATE INDEX category_index1 ON DocumentCategory (IdxLabel)");

                // This runs after DocumentCategory is created because its foreign key refers to
                // DocumentCategory(Id).
                sql = @"CREATE  TABLE Document (
                       Id INTEGER PRIMARY KEY,
                       Date DATETIME NOT NULL,
                       File VARCHAR(255) NOT NULL,
                       Thumbnail VARCHAR(255) NOT NULL,
                       Label VARCHAR(255) NULL,
                       Comment VARCHAR(255) NULL,
                       DocumentCategoryId INTEGER NOT NULL,
                       IdxLabel VARCHAR NULL,
                       CONSTRAINT fk_doc_cat
                       FOREIGN KEY(DocumentCategoryId)
                       REFERENCES DocumentCategory(Id)
                       )";
                Debug.WriteLine(sql);
                await WriteConnection.ExecuteAsync(sql).ConfigureAwait(false);
                await WriteConnection.ExecuteAsync(@"CREATE INDEX document_index1 ON Document (IdxLabel DESC)");

            }

            // This call runs for every version, including versions that skipped the block, and
            // always after this class's own steps.
            await base.Apply(oldVersion);
        }

    }
}
